// The "Gacha" scene: the fortune-stick draw.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>
		/// Registered for "Gacha". Most parts hang under "Gacha Panel", whose GachaPanelView fields
		/// reach each group.
		/// </summary>
		static void Gacha()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			// Four pop-up names for the alert page. The net controller is built with the same
			// page.
			AlertPageController alert = AlertPage("Net Msg Image", "Alram Image", "AdSkipped Image", "AdFailed Image");
			NetController net = NetObject(alert);

			GameObject panel = Obj("Gacha Panel");
			var view = panel.AddComponent<GachaPanelView>();
			panel.AddComponent<LoadingController>();
			panel.AddComponent<AdController>();
			panel.AddComponent<GachaPanelCtrl>().alertPanel = alert.gameObject;
			// The gacha panel object is what the net controller gets as its receiptObject.
			net.receiptObject = panel;
			var assets = Add<GachaAssets>("Gacha Assets");
			// Three item icons ("Gacha/Item 0" to "Item 2") and seven poetry sprites ("Poetry 0"
			// to "Poetry 6").
			assets.itemIcon = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Gacha/Item " + i)).ToArray();
			assets.poetry = Enumerable.Range(0, 7).Select(i => Resources.Load<Sprite>("Gacha/Poetry " + i)).ToArray();
			view.rewardAdScroller = Add<GachaRewardScrollerController>("Reward Ad Scroller", panel).gameObject;

			// The detail list: one row a tier, tier 1 (the best) first, with the arrows of its scroll.
			view.m_rewardGroup = Obj("Reward Group", panel);
			view.m_rectScrollRect = Add<ScrollRect>("Reward List", view.m_rewardGroup);
			var arrows = view.m_rectScrollRect.gameObject.AddComponent<GachaRewardScrollCtrl>();
			(arrows.m_topArrow = Add<Text>("Top Arrow", arrows.gameObject).gameObject).GetComponent<Text>().text = "▲";
			(arrows.m_BotArrow = Add<Text>("Bottom Arrow", arrows.gameObject).gameObject).GetComponent<Text>().text = "▼";
			view.m_rewardList = new List<RewardCell>();
			// Rows are added in tier order, so m_rewardList[tier - 1] is that tier's row. For
			// example, tier 3 is at index 2.
			for (int tier = 1; tier <= 7; tier++)
			{
				var row = Add<RewardCell>("Tier " + tier, view.m_rectScrollRect.gameObject);
				row.m_txtTitle = Add<Text>("Title", row.gameObject);
				// The two currency slots carry fixed labels in a child named "name". The item
				// slots use a child named "itemName" with an empty label.
				row.m_soul = Slot("Soul", row.gameObject, "name", "魂點");
				row.m_guardian = Slot("Talisman", row.gameObject, "name", "守護符");
				row.m_itmeList = new List<GameObject> { Slot("Item 1", row.gameObject, "itemName"), Slot("Item 2", row.gameObject, "itemName") };
				view.m_rewardList.Add(row);
			}

			// The chained assignment keeps the result group in a local as well, so RewardClip
			// below can be handed it. The group starts inactive.
			GameObject result = view.m_GachaResultGroup = Obj("Result Group", panel, false);
			view.m_txtResultTitle = Add<Text>("Title", result);
			view.m_txtMiniResultTitle = Add<Text>("Mini Title", result);
			view.m_imgPoetry = Add<Image>("Poetry", result);
			view.m_objResultCurrencySoul = Slot("Soul", result, "name", "魂點");
			view.m_objResultCurrencyGuardian = Slot("Talisman", result, "name", "守護符");
			view.m_resultRewardHolder = (RectTransform)Obj("Items", result).transform;
			view.m_tempResultItemCell = Slot("Item", view.m_resultRewardHolder.gameObject, "itemName");
			// The item cell is a template, so it is turned off once its children exist, under the
			// holder its copies join.
			view.m_tempResultItemCell.SetActive(false);

			view.m_GachaAnimationGroup = Obj("Animation Group", panel);
			var gesture = Add<GachaGesture>("Gacha Gesture", view.m_GachaAnimationGroup);
			gesture.gameObject.AddComponent<Image>();
			// RewardClip shares the gesture's object, and it is the only piece here that turns the
			// result group on.
			gesture.gameObject.AddComponent<RewardClip>().result = result;
			gesture.m_shakeStickBox = Add<ShakeStickBox>("Stick Box", gesture.gameObject);
			// The stick is a child of the box, and its label is a "Name" text under it.
			gesture.m_shakeStickBox.m_stick = Obj("Stick", gesture.m_shakeStickBox.gameObject);
			Add<Text>("Name", gesture.m_shakeStickBox.m_stick);
		}

		/// <summary>A reward slot: an image with its "value" text and its name text.</summary>
		static GameObject Slot(string name, GameObject parent, string nameChild, string label = "")
		{
			// The Image is on the slot's own object. Its children are the name text first (index
			// 0) and "value" second (index 1).
			var slot = Add<Image>(name, parent).gameObject;
			Add<Text>(nameChild, slot).text = label;
			Add<Text>("value", slot);
			return slot;
		}

		/// <summary>What the draw's reward animation does in the saved scene: playing it brings up the result.</summary>
		class RewardClip : MonoBehaviour
		{
			/// <summary>
			/// Set by the builder to the result group.
			/// </summary>
			internal GameObject result;

			void Update()
			{
				// Each frame, this reads the "Play" flag of an Animator on the same object, and
				// once it is true turns the result group on. Nothing here turns it off again.
				if (GetComponent<Animator>().GetBool("Play")) result.SetActive(true);
			}
		}
	}
}
