/*
 * Turns the player's upgrade cards into combat effects. Each frame, Update scans
 * ManagerUpgrade.Instance.Cards by exact card name and copies card values into chance and value
 * fields, runs regeneration and sets the weapon's TimerGun. Other code calls the Get methods,
 * whose rolls compare Random.Range(0, generalChance) against a stored chance. While neither stand
 * mode is on, Update also records PlayerBehaviour's speed, defense and attack, and ShadowMode and
 * DragonMode restore those values when switched off.
 */
using System;
using TMPro;
using UnityEngine;

public class UpgradeController : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField][Range(5, 100)] private int generalChance;
    [Header("Regeneretion")]
    [SerializeField] private float regenerationTimer=2f;
    [SerializeField]private float currRegenerationTimer=2f;
    [Header ("Attack Critical")]
    [SerializeField] private int criticalChance=1;
    [SerializeField]private int criticalDamege=2;
    [Header("Dodge")]
    [SerializeField] private int dodgechance=1;
    [Header("Vampirsm")]
    [SerializeField] private float vampirsmValue;
    [Header("Paralyze")]
    [SerializeField] private int paralyzeChance;
    [Header("Bleeding")]
    [SerializeField] private int bleedingChance;
    [Header("Fragmentation")]
    [SerializeField] private int fragmentationValue;
    [Header("Rebound")]
    [SerializeField] private int reboundValue;
    [Header("FireBullet")]
    [SerializeField] private int fireValue;
    [Header("Stands")]
    [SerializeField] private ParticleSystem shadowParticle;
    [SerializeField] private ParticleSystem dragonParticle;
    [SerializeField] private float initialSpeed;
    [SerializeField] private float initialDefence;
     [SerializeField] private float initialAttack;
    [SerializeField] private bool isDragonMode=false;
    [SerializeField] private bool isShadowMode=false;
    [SerializeField] private bool isTimePaused=false;
    public bool IsTimePaused{get=>isTimePaused;set=>isTimePaused=value;}
    private void Start()
    {
        // Starting from the full interval means the first heal waits a whole regenerationTimer.
        currRegenerationTimer =regenerationTimer;
    }
    private void Update()
    {
        SetRegeneration();
       SetAttackCritical();
       ReloadSpeed();
       SetDodge();
       SetParalyzeBullet();
       SetVampirsmBullet();
       SetBleedingBullet();
       SetFragmentationBullet();
       SetReboundBullet();
       SetFireBullet();

      // Values are recorded only while both modes are off, so the boosted stats of an active mode
      // are never recorded, and the pre-mode values stay available for restoring.
      if (isShadowMode==false &&isDragonMode==false)
            {initialSpeed= PlayerBehaviour.Instance.GetSpeed();
             initialDefence= PlayerBehaviour.Instance.GetDefense();
             
            }
            if (isDragonMode==false &&isShadowMode==false)
            {initialSpeed= PlayerBehaviour.Instance.GetSpeed();
             initialAttack= PlayerBehaviour.Instance.GetAttack();
            }

    }
    #region Regeneration
    public void SetRegeneration()
    {
        // The timer runs only while current health is below maximum. When it drops below zero, the
        // card's value goes to SetCurrentHealth and the timer resets, so with regenerationTimer 2
        // a wounded player gets one heal about every 2 seconds.
        for (int i =0; i< ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="regeneration" && PlayerBehaviour.Instance.GetCurrentHealth()<PlayerBehaviour.Instance.GetHealth())
            {
                currRegenerationTimer -= Time.deltaTime;
                if(currRegenerationTimer <0)
                {PlayerBehaviour.Instance.SetCurrentHealth( ManagerUpgrade.Instance.Cards[i].value);
                  currRegenerationTimer = regenerationTimer;
                }
            }
        }
    }
    #endregion
    #region Attack Critical
     /// <summary>
     /// Returns a damage multiplier: criticalDamege on a critical hit, otherwise 1.
     /// </summary>
     public int AttackCritical()
    {
        // Strict <, as for the other rolls, so with generalChance 20 and criticalChance 1 the odds
        // are 1 in 20, and a criticalChance of 0 never hits.
        if(UnityEngine.Random.Range(0, generalChance) < criticalChance)
        {
            return  criticalDamege;
        }
        else return  1;
    }
   public  void SetDodge()
    {
        
        // If several cards share this name, the last match wins. Without any card, the field keeps
        // its Inspector value, default 1. Float card values are rounded, so 3.4 becomes 3.
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="dodgechance")
            {
               dodgechance =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }

    }
    /// <summary>
    /// Returns 0 on a dodge, after playing the dodge sound, and 1 otherwise. With the default
    /// dodgechance of 1, a dodge can happen even without a card.
    /// </summary>
    public int GetDodge()
    {
       if(UnityEngine.Random.Range(0,generalChance)<dodgechance) 
       {ManagerSound.Instance.PlayAudioDodge();
        return 0;
       }
       else return 1;
    }
     public void SetAttackCritical()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="criticalchance")
            {
               criticalChance =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }
    }
    #endregion
    #region ReloadSpeed
    private void ReloadSpeed()
    {
        // Runs only when the player has a Weapon among its children.
        if(PlayerBehaviour.Instance.GetComponentInChildren<Weapon>()!=null)
        {
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="reloadspeed")
            {
                // When this key, which has the same type_name form ShopItem checks, holds a
                // nonzero value, TimerGun gets half the card value, so a card of 0.8 gives 0.4.
                if(PlayerPrefs.GetInt("Upgrade_ReloadSpeedUpgrade")>0)
                {
                    PlayerBehaviour.Instance.GetComponentInChildren<Weapon>().TimerGun= ManagerUpgrade.Instance.Cards[i].value/2;
                }
                else
                {
                   PlayerBehaviour.Instance.GetComponentInChildren<Weapon>().TimerGun= ManagerUpgrade.Instance.Cards[i].value; 
                }
                
            }
           
        }
        }
    }   
    #endregion
    #region vampirism
     private void SetVampirsmBullet()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="vampirsm")
            {
                // The value is kept unrounded because it multiplies damage directly.
                vampirsmValue =  ManagerUpgrade.Instance.Cards[i].value;
            }
            
        }
    
    }    
    /// <summary>
    /// Heals the player by damage times vampirsmValue and shows the amount in green for 1 second.
    /// For example, 20 damage with a value of 0.1 heals 2. Nothing happens when the value is 0 or
    /// below.
    /// </summary>
    public void GetVampirsmBullet(float enemyCurrentDamage)
    {
        if(vampirsmValue>0)
        {
            PlayerBehaviour.Instance.SetCurrentHealth(enemyCurrentDamage*vampirsmValue);
            GameObject popUP = Instantiate(HudManager.Instance.damegePopUp, gameObject.transform.position, Quaternion.identity);
            popUP.GetComponentInChildren<TextMeshProUGUI>().color = Color.green;
            popUP.GetComponent<Rigidbody2D>().AddForce(new Vector2 (UnityEngine.Random.Range(-0.5f,0.5f),1), ForceMode2D.Impulse);
            popUP.GetComponentInChildren<TextMeshProUGUI>().text = (enemyCurrentDamage*vampirsmValue).ToString();
            Destroy(popUP, 1);
        }
    }
    #endregion
    #region fragmentation
    private void SetFragmentationBullet()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="fragmentation")
            {
                fragmentationValue =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }
    }
    /// <summary>
    /// Zero or negative values return 0, which means the effect is absent.
    /// </summary>
    public int GetFragmentationBullet()
    {
        if(fragmentationValue>0)
         {return fragmentationValue;
         }
         else return 0;
    }
    #endregion
    #region rebound
    private void SetReboundBullet()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="rebound")
            {
                reboundValue =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
              
            }
        }
    }
    public int  GetReboundBullet()
    {
          if(reboundValue>0)
         {return reboundValue;
         }
         else return 0;
    }    
     #endregion
     #region FireBullet
     private void SetFireBullet()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            // Card names match exactly and case-sensitively, so this card has to be named "Fire
            // Bullet", with the space and capitals.
            if(ManagerUpgrade.Instance.Cards[i].name=="Fire Bullet")
            {
                fireValue =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }
    }
    public int GetFireBullet()
    {
        if(fireValue>0)
         {return fireValue;
         }
         else return 0;
    }
    #endregion
    #region paralyze
     private void SetParalyzeBullet()
    {
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="paralyze")
            {
               paralyzeChance =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }
    }   
    /// <summary>
    /// Returns 1 when paralysis triggers and 0 otherwise.
    /// </summary>
    public int GetParalyze()
    {
        if(UnityEngine.Random.Range(0,generalChance)<paralyzeChance && paralyzeChance!=0) 
       {
        return 1;
       }
       else {
        return 0;
       }
    }
    #endregion
    #region Bleeding
    private void SetBleedingBullet()
    {
        
        for(int i =0; i<ManagerUpgrade.Instance.Cards.Count; i++)
        {
            if(ManagerUpgrade.Instance.Cards[i].name=="bleeding")
            {
               bleedingChance =  Mathf.RoundToInt(ManagerUpgrade.Instance.Cards[i].value);
            }
        }
    }
     /// <summary>
     /// Returns 1 when bleeding triggers. Because the roll is never below 0, a chance of 0 never
     /// triggers.
     /// </summary>
     public int GetBleeding()
    {
         if(UnityEngine.Random.Range(0,generalChance)<bleedingChance) 
         {
            return 1;
         }
         else return 0;
    }
    #endregion
    #region  Stands
    /// <summary>
    /// Passing true sets the mode flag, starts the particles and applies the given speed and
    /// defense. Passing false stops the particles and restores the speed and defense Update
    /// recorded in the last frame before any mode was active.
    /// </summary>
    public void ShadowMode(int speed, int defense, bool particlePlay)
    {
      if(particlePlay)
      {
        isShadowMode=true;
        shadowParticle.Play();
        PlayerBehaviour.Instance.SetSpeed(speed);
        PlayerBehaviour.Instance.SetDefense(defense);
       
      }
      if(particlePlay==false)
      {
         isShadowMode=false;
         shadowParticle.Stop();
        PlayerBehaviour.Instance.SetSpeed(initialSpeed);
        PlayerBehaviour.Instance.SetDefense(initialDefence);
      }
    } 
     /// <summary>
     /// Works like ShadowMode but sets attack instead of defense. Both modes restore the same
     /// recorded speed, so switching one off also resets speed while the other mode is still
     /// active.
     /// </summary>
     public void DragonMode(int speed, int attack, bool particlePlay)
    {
      if(particlePlay)
      {
        isDragonMode=true;
        dragonParticle.Play();
       PlayerBehaviour.Instance.SetSpeed(speed);
         PlayerBehaviour.Instance.SetNewAttack(attack);
      }
      if(particlePlay==false)
      {
         isDragonMode=false;
        dragonParticle.Stop();
         PlayerBehaviour.Instance.SetSpeed(initialSpeed);
       PlayerBehaviour.Instance.SetNewAttack(initialAttack);
      }
    } 
   #endregion 
}
