/*
 * Holds Unity tag names as constants, used with FindWithTag and tag comparisons across the game.
 * Each value must exactly match a tag defined in the Unity project, or lookups and comparisons by
 * that tag fail.
 */
using UnityEngine;

public class Tags
{
    public const string gameController = "GameController";
    public const string blockCity = "BlockCity";
    public const string blockVillage = "BlockVillage";

    public const string player = "Player";
    public const string obstaclesBlock = "ObstaclesBlock";
    public const string obstacleCollider = "ObstacleCollider";

    public const string coin = "Coin";
    public const string bonusMagnet = "BonusMagnet";
    public const string bonusProtection = "BonusProtection";
    public const string bonusHeart = "BonusHeart";
    public const string bonusLightning = "BonusLightning";
    public const string bonusHighJump = "BonusHighJump";
    public const string bonusRocket = "BonusRocket";
    public const string bonusDice = "BonusDice";
    public const string coinsTrigger = "CoinsTrigger";
}
