using UnityEngine;

/// <summary>
/// Attaching this script to a button will automatically equip a random item to the equipment when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Items are drawn only from the first database in the list.
		var databaseItems = InvDatabase.list[0].items;

		// Don't do anything if the database is empty
		if (databaseItems.Count == 0) return;

		// Random.Range excludes the maximum, so quality is 0 to 11 and rnd is 0 to Count - 1.
		int randomQualities = 12;

		// Grab a random item from the database
		int rnd = Random.Range(0, databaseItems.Count);
		var baseItem = databaseItems[rnd];

		// Create a new instance based on this item
		InvGameItem item = new InvGameItem(rnd, baseItem);

		// Give it a random quality for some extra randomness
		item.quality = (InvGameItem.Quality)Random.Range(0, randomQualities);

		// And automatically adjust its level to always match the wearer
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip this item
		equipment.Equip(item);
	}
}
