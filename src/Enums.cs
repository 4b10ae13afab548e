/// <summary>
/// Boss categories. EnemyBossBehaviour switches on them; only IronMaiden has behaviour so far.
/// </summary>
public enum BossType { IronMaiden, Firestarter, BulletForMyValentine, GunsNRoses, WantedDeadOrAlive, GhostRidersInTheSky }

/// <summary>
/// Traits of the special enemies, one per EnemySO; EnemySpecialBehaviour switches on them.
/// </summary>
public enum EnemyType { Witch, Banjo, Miner, Saloon, Mini, Mailman, Boomer, OneArm, Tank }

/// <summary>
/// Moments in a stage that get their own music and ambience in ManagerSound.
/// </summary>
public enum EventType { BossFight }

/// <summary>
/// ManagerSound maps build indexes to these: 0 MainMenu, 1 Camping, 2 SampleScene, 3 LoadingScene.
/// </summary>
public enum SceneType { MainMenu, Camping, SampleScene, LoadingScene }

/// <summary>
/// Shop categories. The name is the prefix of the purchase key, e.g. "Stand_ThunderRose".
/// </summary>
public enum ItemType { Stand, Card, Upgrade }

public enum Status { idle }

/// <summary>
/// The upgrades sold in the camp; the stage reads each one from "Upgrade_&lt;name&gt;".
/// </summary>
public enum UpgradeType { HealthUpgrade, DoubleXpUpgrade, ReloadSpeedUpgrade }
