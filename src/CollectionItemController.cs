/*
 * Builds collectible pickups for a stage theme. LoadCollectionItem instantiates a base
 * CollectionItem prefab and asks ObjectManager which item type the theme should get. It then
 * attaches the matching model and a collection effect under the base object and records the type
 * on its controller. Other code reads the type back through GetCollectionItemType.
 */
using UnityEngine;

public class CollectionItemController : MonoBehaviour 
{
	/// <summary>
	/// LoadCollectionItem maps themes to these values: WheatField to Cow/Hippo, JungleForest to
	/// Banana/Mask, ExpressRailway to Crab/Hat/Pincers, VolcanoTunnel to Crystal/Dragon/TNT,
	/// SnowStorm to the four winter items, HalloweenFestival to Candy through Witch_Hat, and
	/// ChallengeRoad to Flashlight through Megaphone.
	/// </summary>
	public enum CollectionItemType
	{
		Cow,
		Hippo,
		Banana,
		Mask,
		Crab,
		Hat,
		Pincers,
		Crystal,
		Dragon,
		TNT,
		Rudolf,
		Santa_Hat,
		Santa_Stocking,
		Snowman,
		Candy,
		Scream,
		Turkey,
		Witch_Hat,
		Flashlight,
		Handcuffs,
		Hotdog,
		Map,
		Megaphone,
		None	
	}
	
	/// <summary>
	/// Holds the enum's default, Cow, until SetCollectionItemType is called.
	/// </summary>
	private CollectionItemType 	_type;
	private BackgroundManager.BackgroundTheme _theme;
	
	/// <summary>
	/// Returns the base object, which must carry a CollectionItemController because every branch
	/// calls GetComponent on it. For a theme not listed in the switch, no model or effect is
	/// attached and the type stays at its default.
	/// </summary>
	public static GameObject LoadCollectionItem(BackgroundManager.BackgroundTheme theme)
	{
		GameObject go								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/CollectionItem"));		
		GameObject item								= null;
		
		// Each branch tests this value only against its own theme's items, and anything else falls
		// to that theme's last item. For example, WheatField with Banana yields a Hippo.
		CollectionItemType type						= ObjectManager.GetSharedInstance().GetCollectionItemType(theme);
		
		switch(theme)
		{
		case BackgroundManager.BackgroundTheme.WheatField:
			// Two-item theme: Hippo is the fallback.
			if(type == CollectionItemType.Cow)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage1/Coll_Stage1_Cow"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Cow);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage1/Coll_Stage1_Hippo"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Hippo);
			}
		break;
		
		case BackgroundManager.BackgroundTheme.JungleForest:
			if(type == CollectionItemType.Banana)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage2/Coll_Stage2_Banana"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Banana);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage2/Coll_Stage2_Mask"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Mask);
			}
		break;
		
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			// Three-item theme: Pincers is the fallback.
			if(type == CollectionItemType.Crab)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage3/Coll_Stage3_Crab"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Crab);
			}
			else if(type == CollectionItemType.Hat)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage3/Coll_Stage3_Hat"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Hat);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage3/Coll_Stage3_Pincers"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Pincers);
			}
		break;
		
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			// Three-item theme: TNT is the fallback.
			if(type == CollectionItemType.Crystal)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage4/Coll_Stage4_Crystal"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Crystal);
			}
			else if(type == CollectionItemType.Dragon)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage4/Coll_Stage4_Dragon"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Dragon);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage4/Coll_Stage4_TNT"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.TNT);
			}
		break;
		
		case BackgroundManager.BackgroundTheme.SnowStorm:
			// The tests run in a different order from the enum, so Santa_Hat, not Snowman, is the
			// fallback here.
			if(type == CollectionItemType.Rudolf)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage5/Coll_Stage5_Rudolf"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Rudolf);
			}
			else if(type == CollectionItemType.Santa_Stocking)
			{
				// The resource path is spelled differently from the enum name and must match the
				// asset exactly as written.
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage5/Coll_Stage5_Santa_Stokcing"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Santa_Stocking);
			}
			else if(type == CollectionItemType.Snowman)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage5/Coll_Stage5_Snowman"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Snowman);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage5/Coll_Stage5_Santa_Hat"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Santa_Hat);
			}
		break;
		
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			// Witch_Hat is the fallback for this theme.
			if(type == CollectionItemType.Candy)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage6/Coll_Stage6_Candy"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Candy);
			}
			else if(type == CollectionItemType.Scream)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage6/Coll_Stage6_Scream"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Scream);
			}
			else if(type == CollectionItemType.Turkey)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage6/Coll_Stage6_Turkey"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Turkey);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage6/Coll_Stage6_Witch_Hat"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Witch_Hat);
			}			
		break;
		
		case BackgroundManager.BackgroundTheme.ChallengeRoad:
			// Five-item theme: Megaphone is the fallback.
			if(type == CollectionItemType.Flashlight)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage7/Coll_Stage7_Flashlight"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Flashlight);
			}
			else if(type == CollectionItemType.Handcuffs)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage7/Coll_Stage7_Handcuffs"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Handcuffs);
			}
			else if(type == CollectionItemType.Hotdog)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage7/Coll_Stage7_Hotdog"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Hotdog);
			}
			else if(type == CollectionItemType.Map)
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage7/Coll_Stage7_Map"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Map);
			}
			else
			{
				item								= (GameObject)Instantiate(Resources.Load("Prefab/Coll_Item/Stage7/Coll_Stage7_Megaphone"));
				go.GetComponent<CollectionItemController>().SetCollectionItemType(CollectionItemType.Megaphone);
			}			
		break;
		}
		
		// The model and the effect share the local offset (0,1,0), one unit above the base
		// object's origin.
		if(item != null)
		{
			item.transform.parent					= go.transform;
			item.transform.localPosition 			= new Vector3(0, 1, 0);
			
			GameObject ef							= (GameObject)Instantiate(Resources.Load("Prefab/Effect/Fx_Collection"));
			ef.transform.parent						= go.transform;
			ef.transform.localPosition				= new Vector3(0, 1, 0);
		}
		
		return go;
	}
	
	public void SetCollectionItemType(CollectionItemType type)
	{
		_type					= type;
	}
	
	public CollectionItemType GetCollectionItemType()
	{
		return _type;
	}
}
