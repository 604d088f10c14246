using UnityEngine;

/// <summary>
/// The player's saved settings and coins, kept in PlayerPrefs so they outlast a scene load.
/// </summary>
public class GameData
{
    public static readonly GameData Instance = new GameData();

    public float GetSenstivty()
    {
        return PlayerPrefs.GetFloat("Senstivity", 0.5f);
    }

    public void SetSenstivty(float value)
    {
        PlayerPrefs.SetFloat("Senstivity", value);
    }

    public int GetCoins()
    {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    public void SetCoins(int value)
    {
        PlayerPrefs.SetInt("Coins", value);
    }
}
