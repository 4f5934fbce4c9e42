/*
 * Finds the attached UILabel on Awake and, when an id is set, has LocalizationManager fill it.
 */
using UnityEngine;
public class LabelLocalizationController : MonoBehaviour {
    private    UILabel    _label;
    
    public    string    _id = string.Empty;
void Awake()
{
        _label = GetComponent<UILabel>();
        if (_id != string.Empty) {
            LocalizationManager.GetSharedInstance().SetLabelLocalization(_id, ref _label);
        }
}
}
