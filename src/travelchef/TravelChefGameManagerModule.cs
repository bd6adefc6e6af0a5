/*
 * Base class for game modules: on initialization it keeps the manager cast to
 * TravelChefGameManager, so subclasses can reach game-specific members.
 */
using UnityEngine;

namespace com.lantavik.travelchef
{
public class TravelChefGameManagerModule : com.lantavik.gamemgmt.GameManagerModule
{
	[System.NonSerialized]
	[HideInInspector]
	public TravelChefGameManager travelChefGameManager;

	public override void GMInitialize(com.lantavik.gamemgmt.GameManager gameManager)
	{
		base.GMInitialize(gameManager);
		travelChefGameManager = (TravelChefGameManager)gameManager;
	}
}
}
