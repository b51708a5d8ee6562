/*
 * Keeps the coin count in memory, loads it once from the "coin" pref in Start, and copies it to
 * every label in displayedLabels after each change. Only addRandomCoin and saveData write it back,
 * so gains from addCoinWithoutSave stay unsaved until saveData is called.
 */
using UnityEngine;
using System;

public class CoinManager : MonoBehaviour {
    private const string COIN_PREF_NAME = "coin";
    public UILabel[] displayedLabels;
    private int currentCoin;
    public int minRandomGetCoin = 900;
    public int maxRandomGetCoin = 1100;

    public static CoinManager instance { get; set; }
    void Awake()
    {
        if (instance == null)
        {
            instance = GetComponent<CoinManager>();
        }
    }
    void Start()
    {
        loadData();
        refreshDisplayedCoinLabel();
    }

    private void loadData()
    {
        currentCoin = PrefManager.instance.getIntValue(COIN_PREF_NAME);
    }
    public void saveData()
    {
        PrefManager.instance.setIntValue(COIN_PREF_NAME, currentCoin);
    }

    public void addCoinWithoutSave(int coinValue)
    {
        currentCoin += coinValue;
        refreshDisplayedCoinLabel();
    }
    public void addRandomCoin()
    {
        // Random.Range with ints excludes the maximum, so the defaults add 900 to 1099.
        currentCoin += UnityEngine.Random.Range(minRandomGetCoin, maxRandomGetCoin);
        refreshDisplayedCoinLabel();
        saveData();
    }
    public void refreshDisplayedCoinLabel()
    {
        for (int i = 0; i < displayedLabels.Length; i++ )
        {
            displayedLabels[i].text = "" + currentCoin;
        }
    }
}
