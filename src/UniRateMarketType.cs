using UnityEngine;

// Target marketplaces supported by UniRate.
/// <summary>
/// Store where the app rating prompt sends the player.
/// </summary>
public enum UniRateMarketType
{
  GooglePlay,
  AmazonAppstore
}
