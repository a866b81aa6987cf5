using UnityEngine;

/// <summary>
/// This is an all-in-one example that will attempt to equip a specified list of items by ID.
/// It's just a demo to show how inventory and equipment can work together, and should not be used in its current form.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Runs once. It equips every ID that resolves, then removes itself, even when the list is
	/// empty.
	/// </summary>
	void Start ()
	{
		// Only equip items if the list is not null
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Equipment needs to be attached to the game object
			InvEquipment equip = GetComponent<InvEquipment>();
			// Reuses an existing InvEquipment rather than adding a second one.
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();

			// The int overload of Random.Range excludes its maximum, so quality falls in 0 to 11.
			int randomQualities = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				// Find the base item definition
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				// An unknown ID is skipped with a warning, and the remaining IDs still equip.
				if (baseItem != null)
				{
					// Create a game item instance out of it
					InvGameItem item = new InvGameItem(itemID, baseItem);

					// Give it a random quality for a bit of randomness
					item.quality = (InvGameItem.Quality)Random.Range(0, randomQualities);

					// And automatically adjust its level to always match the wearer
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip this item to the wearer's inventory
					equip.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// Items have been equipped, so this script is no longer needed
		Destroy(this);
	}
}
