/*
 * Sets the font size of the attached UILabel once at start, based on the current localization
 * index. One size table applies when isTutorial is set and another applies otherwise. Every
 * matched case also switches the label to free resizing so it can grow to fit the new size.
 */
using UnityEngine;

public class LabelFontController : MonoBehaviour
{
	public bool	isTutorial = false;
	
	void Start ()
	{
		UILabel	label = GetComponent<UILabel>();
		int		localNumber = LocalizationManager.GetSharedInstance().GetLocalIndex();
		if (isTutorial == true)
		{
			// Only indices 1, 3 and 4 have tutorial sizes. Any other index, 2 included, leaves the
			// label's overflow mode and font size as the prefab set them.
			switch (localNumber)
			{
			case 1:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 64;
				break;
				
			case 3:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 69;
				break;
				
			case 4:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 64;
				break;
			}
		}
		else
		{
			// The non-tutorial table covers 1–5 and 13. Unlisted indices fall through with no
			// change.
			switch (localNumber)
			{
			case 1:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 48;
				break;
			case 2:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 40;
				break;
			case 3:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 52;
				break;

			case 4:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 52;
				break;

			case 5:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 32;
				break;

			case 13:
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				label.fontSize = 40;
				break;
			}
		}

	}
}
