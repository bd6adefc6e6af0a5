/*
 * Asset for one food item: the nutrients it gives, its image, and a prefab whose TCGameRoleFood
 * component is looked up on demand and cached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
	[CreateAssetMenu(fileName = "Food", menuName = "ScriptableObject/TravelChef/Food", order = 1)]
	[Serializable]
	public class FoodScriptableObject : ScriptableObject
	{
		[HeaderAttribute("Settings ----------------")]
		public int nutrientsAmount = 10;
		public string id = "food";
		public string name = "Food";
		public Sprite foodImage;
		public GameObject foodPrefabObject;
		[NonSerialized]
		public TCGameRoleFood foodPrefab = null;

		/// <summary>
		/// The cache field is NonSerialized, so it starts empty after loading; when
		/// foodPrefabObject is unset or lacks the component this returns null and looks again on
		/// the next call.
		/// </summary>
		public TCGameRoleFood GetFoodPrefab()
		{
			if(foodPrefabObject!=null && foodPrefab==null)
			{
				foodPrefab = foodPrefabObject.GetComponent<TCGameRoleFood>();
			}
			return foodPrefab;
		}

		#region GAMEMANAGER
		protected TravelChefGameManager gameManager;
		private TravelChefGameManager GameManager()
		{
			if(gameManager == null)
				gameManager = TravelChefGameManager.instance;
			return gameManager;
		}
		#endregion
	}
}
