using UnityEngine;

// Target marketplaces supported by UniRate.
public enum UniRateMarketType
{
  /// <summary>
  /// Store where the app rating prompt sends the player.
  /// </summary>
  GooglePlay,
  AmazonAppstore
}
