/*
 * Declares a callback delegate that receives one untyped object argument.
 */
using UnityEngine;

public delegate void EventHandler(object obj);
