// The modals the boot scene's TravelChefGameManager references (modalSettings, modalViewedVideo, modalGetSupplyBox,
// modalRate), under a "Modals" child of the game manager object; built as in TC2ModalsScene (ModalsScene's builders).
using UnityEngine;
using com.lantavik.travelchef;

namespace ExampleHost
{
	public static class BootModals
	{
		public static void Add(Transform bootRoot, TravelChefGameManager gm)
		{
			var modals = Build.UI("Modals", bootRoot).transform;
			gm.modalSettings = ModalsScene.Settings(modals);
			gm.modalViewedVideo = ModalsScene.VideoViewed(modals);
			gm.modalGetSupplyBox = ModalsScene.SupplyBox(modals, "GetSupplyBox", "getSupplyBox", false);
			gm.modalRate = ModalsScene.RateMe(modals);
		}
	}
}
