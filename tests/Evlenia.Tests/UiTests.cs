/*
 * Covers reusable components: the inventory example, the text compositor, and main-scene layout,
 * press states and the debug window. In the inventory example, items are equipped from a database
 * onto attachment points and moved between slots by clicks. UiTests and CompositorTests build
 * their objects by hand with no backend. UiSceneTests loads the main scene through the
 * MainSceneTests helpers.
 */
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>Components that other code and the scenes attach.</summary>
	public class UiTests
	{
		[Fact]
		public void U4_InventoryExample()
		{
			EngineHost.Reset();
			InvDatabase database = new GameObject("Database").AddComponent<InvDatabase>();
			database.databaseID = 1;
			GameObject swordModel;
			// The model is made inside the Assets scope, and the hand later holds a copy carrying
			// Unity's "(Clone)" suffix.
			using (EngineHost.Assets()) swordModel = new GameObject("Sword Model");
			database.items.Add(new InvBaseItem { id16 = 3, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 2, maxItemLevel = 5, attachment = swordModel });

			GameObject hero = new GameObject("Hero");
			GameObject hand = new GameObject("Hand");
			hand.transform.parent = hero.transform;
			hand.AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
			// The database ID goes above the low 16 bits and the item ID into them: 1 << 16 | 3 is
			// 65539, which names the sword. 999 is a second ID, and only the sword is asserted.
			hero.AddComponent<EquipItems>().itemIDs = new[] { 1 << 16 | 3, 999 };
			EngineHost.Frame();

			InvEquipment equipment = hero.GetComponent<InvEquipment>();
			InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
			Assert.Equal("Sword", sword.baseItem.name);
			Assert.InRange(sword.itemLevel, 2, 5);
			Assert.Equal("Sword Model(Clone)", hand.transform.GetChild(0).name);
			// EquipItems is gone from the hero after the equip frame.
			Assert.Null(hero.GetComponent<EquipItems>());

			GameObject weaponSlot = new GameObject("Weapon Slot");
			UIEquipmentSlot equipmentSlot = weaponSlot.AddComponent<UIEquipmentSlot>();
			equipmentSlot.equipment = equipment;
			equipmentSlot.slot = InvBaseItem.Slot.Weapon;
			GameObject bagSlot = new GameObject("Bag Slot");
			bagSlot.AddComponent<UIStorageSlot>().storage = new GameObject("Bag").AddComponent<UIItemStorage>();

			// Clicking the weapon slot and then the bag slot moves the sword: the hand's model
			// disappears and the bag's first slot holds the same item object.
			UICamera.Click(weaponSlot);
			UICamera.Click(bagSlot);
			EngineHost.Frame();
			Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
			Assert.Equal(0, hand.transform.childCount);
			Assert.Same(sword, bagSlot.GetComponent<UIStorageSlot>().storage.GetItem(0));

			GameObject equipButton = new GameObject("Equip Random");
			equipButton.AddComponent<EquipRandomItem>().equipment = equipment;
			UICamera.Click(equipButton);
			// The database holds one item, so the random equip can only pick the sword.
			Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		}
	}

	public class CompositorTests
	{
		[Fact]
		public void U3_CompositeJobWrapsItsTextAndHandsItsTextureToTheUITexture()
		{
			Harness.Boot();
			GameObject card = new GameObject("Card");
			CompositeJobToUITexture job = card.AddComponent<CompositeJobToUITexture>();
			// These values are halved in the results: a 400 by 200 request yields a 200 by 100
			// texture, and the size-20 caption renders at font size 10.
			job.textureWidth = 400;
			job.textureHeight = 200;
			job.createImmediately = true;
			CompositeTextureLayer picture = card.AddComponent<CompositeTextureLayer>();
			picture.isEnabled = picture.releaseAssetAfterComposite = true;
			picture.texture = new Texture2D(8, 8);
			CompositeTextLayer caption = card.AddComponent<CompositeTextLayer>();
			caption.isEnabled = true;
			caption.size = 20;
			caption.lineSpacing = 1;
			caption.maxAreaWidth = 60;
			caption.maxLines = 2;
			// Width 60 and two lines fit "one two " and then "three four ". The words that don't
			// fit become "...".
			caption.text = "one two three four five six";
			EngineHost.Frame();

			Texture texture = card.GetComponent<UITexture>().mainTexture;
			Assert.Equal(new[] { 200, 100 }, new[] { texture.width, texture.height });
			Assert.Equal("one two \nthree four ...", Compositor.instance.compGuiText.text);
			Assert.Equal(10, Compositor.instance.compGuiText.fontSize);
			// Once drawn, the picture layer's texture is released, and the compositor's shared
			// text object is left hidden.
			Assert.Null(picture.texture);
			Assert.False(Compositor.instance.compGuiText.gameObject.activeSelf);
		}
	}

	/// <summary>What the scenes hold in the main scene.</summary>
	public class UiSceneTests : MainSceneTests
	{
		[Fact]
		public void U1_SettingsSectionsStackByTheirBoundsAndPadding_ReturnToTopFollowsAResize()
		{
			Harness.ToCylaNex(backend);
			Transform top = EngineHost.SceneObjects().Single(go => go.name == "Return To Top Button").transform;
			// Waits until layout has moved the button above zero.
			Harness.Until(() => top.localPosition.y > 0f);
			float y = top.localPosition.y;
			// Lowering the height from 800 to 600 moves the button down by 100, half the change.
			// The finally block restores 800 even if the assertion fails.
			Screen.height = 600;
			try
			{
				EngineHost.Frame();
				Assert.Equal(y - 100f, top.localPosition.y);
			}
			finally { Screen.height = 800; }

			Click("Settings Button");
			LayoutList sections = Drive.Find("Sections").GetComponent<LayoutList>();
			// Seven sections stack 46 units apart, starting at 0.
			Assert.Equal(new[] { 0f, -46f, -92f, -138f, -184f, -230f, -276f }, Enumerable.Range(0, 7).Select(i => sections.GetChildAt(i).localPosition.y));
		}

		[Fact]
		public void U2_PressSwapsTheMarksSpriteAndTint_RadioListKeepsOneSectionSelected()
		{
			Harness.ToCylaNex(backend);
			Click("Settings Button");
			// Clicking one section turns its label yellow and the other white, so exactly one
			// stays selected.
			UILabel general = Drive.Find("General/Label").GetComponent<UILabel>(), about = Drive.Find("About/Label").GetComponent<UILabel>();
			UICamera.Click(about.transform.parent.gameObject);
			Assert.Equal(new[] { Color.white, Color.yellow }, new[] { general.color, about.color });
			UICamera.Click(general.transform.parent.gameObject);
			Assert.Equal(new[] { Color.yellow, Color.white }, new[] { general.color, about.color });

			// One second of engine time passes before the General toggle is pressed.
			EngineHost.Run(1f);
			GameObject showTitles = Drive.Find("Show Titles Button");
			UISprite mark = showTitles.transform.Find("Selected").GetComponent<UISprite>();
			// While pressed, the mark shows the "pressed" sprite in gray. On release it returns to
			// "selected" in white.
			showTitles.SendMessage("OnPress", true);
			Assert.Equal("pressed", mark.spriteName);
			Assert.Equal(Color.gray, mark.color);
			showTitles.SendMessage("OnPress", false);
			Assert.Equal("selected", mark.spriteName);
			Assert.Equal(Color.white, mark.color);
		}

		[Fact]
		public void G9_DebugWindowShowsBuildAndRotorTimings_QaAccountCachesADeepLink()
		{
			// A QA email shows only the test panel button until it is clicked. Later, switching to
			// an ordinary email hides the deep-link entry by the next frame.
			EvleniaPrefs.instance.userFvEmail = "QA.Tester1@mail.example";
			Harness.ToCylaNex(backend, "u1004");
			Assert.Equal(new[] { "[Enable Test Panel]" }, GUILayout.shown);
			Click("Enable Test Panel");
			Harness.Until(() => GUILayout.shown.Contains("(✓) Group #1: Action Movies"));
			Assert.Contains("Version 1.2g (b57)\n" + backend.HostAndPort, GUILayout.shown);
			Assert.Contains(GUILayout.shown, l => l.StartsWith("Rotor Debug Info:  1 groups (") && l.EndsWith(" secs)"));
			Assert.Contains(GUILayout.shown, l => l.StartsWith("Mono Used Size: ") && l.EndsWith(" MB"));

			EvleniaPrefs.instance.userFvEmail = "bob@mail.example";
			EngineHost.Frame();
			Assert.DoesNotContain("[Cache Deep Link URL]", GUILayout.shown);
			EvleniaPrefs.instance.userFvEmail = "QA.Tester1@mail.example";
			EngineHost.Frame();
			Click("Cache Deep Link URL");
			Harness.Until(() => Harness.Shown("Header Title") && Harness.Text("Header Title") == "Captain Phillips");
		}
	}
}
