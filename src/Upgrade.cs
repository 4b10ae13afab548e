/*
 * Serializable data for one upgrade: its name, cost, type and value.
 */
using UnityEngine;

[System.Serializable]
public class Upgrade
{
    public string upgradeName;
    public int cost;
    public UpgradeType upgradeType;
    public int upgradeValue;
}
