/// <summary>
/// The gadgets (start items) bought in the gadget shop and spent at the start of a run, by slot:
/// CharacterInfoManager, GadgetShopUIController and the run index them with these values.
/// </summary>
public class GadgetManager
{
	public enum GadgetType
	{
		// Restores 50 HP at the start of the run.
		PotionS,
		// Restores 200 HP at the start of the run.
		PotionL,
		// Revives the rider after a crash; not spent at the start of a run.
		RebirthWing,
		// Triples the gold of each coin.
		GoldBoost,
		Max
	}
}
