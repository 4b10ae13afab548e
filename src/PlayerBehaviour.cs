/*
 * Drives the single player instance. Update reads input, picks the animator layer and checks for
 * death, and FixedUpdate moves the Rigidbody2D; both are skipped while GameManager reports a
 * pause. Stats inherited from Character are exposed through getters and setters. GetHit turns
 * incoming damage into health loss and a floating number, and ApplyUpgrade doubles max health.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerBehaviour : Character
{
    [Header("References")]
    [SerializeField] private Rigidbody2D rig;
    [SerializeField] private Vector2 _direction;
    [SerializeField] private SpriteRenderer sprite;

    [Header("Bools")]
    [SerializeField] private bool isPaused;

    public List<Transform> standPoint = new List<Transform>();

    private static PlayerBehaviour instance;

    public static PlayerBehaviour Instance
    {
        get { return instance; }
    }
    public Vector2 direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    private void Awake()
    {
        // A second PlayerBehaviour destroys its own GameObject, so Instance keeps pointing at the
        // first one.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // The camp's HealthUpgrade purchase is read here, before ManagerLevel.Start takes the base
        // health, as Weapon and EnemyBehaviour read theirs.
        if (PlayerPrefs.GetInt("Upgrade_HealthUpgrade") > 0) ApplyUpgrade("HealthUpgrade");
    }

    private void Start()
    {
        // Start runs after Awake, so a maxHealth doubled by the upgrade becomes the starting
        // health.
        currentHealth = maxHealth;
        rig = GetComponent<Rigidbody2D>();
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Without a GameManager, isPaused keeps its last value.
        if (GameManager.Instance != null)
            isPaused = GameManager.Instance.IsPause;

        if (!isPaused)
        {
            OnInput();
            SetMoveOrIdle();
            SetOtherMove();

            // This check runs on every unpaused frame, so GameOver and the die sound repeat until
            // the pause flag turns true.
            if (currentHealth <= 0)
            {
                GameManager.Instance.GameOver(true);
                PlaySoundDie();
            }
        }

    }

    private void FixedUpdate()
    {
        if (!isPaused)
        {
            OnMove();
        }
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// Adds to level instead of replacing it. SetXp, SetCurrentXp and SetAttack also add, while
    /// SetNewAttack, SetSpeed, SetDefense and SetHealth replace the value.
    /// </summary>
    public void SetLevel(int level)
    {
        this.level += level;
    }

    public float GetHealth()
    {
        return maxHealth;
    }
    public void SetHealth(float health)
    {
        maxHealth = health;
    }

    public float GetCurrentHealth()
    {
        return currentHealth;
    }

    /// <summary>
    /// Adds the argument to current health, so a negative value lowers it.
    /// </summary>
    public void SetCurrentHealth(float health)
    {
        currentHealth = health + currentHealth;
    }

    public float GetXp()
    {
        return xp;
    }
    public void SetXp(int xp)
    {
        this.xp += xp;
    }
    public float GetCurrentXp()
    {
        return currentXp;
    }
    public void SetCurrentXp(int xp)
    {
        currentXp += xp;
    }

    public void ResetXp()
    {
        currentXp = 0;
    }

    public float GetAttack()
    {
        return attack;
    }
    public void SetAttack(float attack)
    {
        this.attack += attack;
    }
    public void SetNewAttack(float attack)
    {
        this.attack = attack;
    }

    public float GetSpeed()
    {
        return speed;
    }
    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public float GetDefense()
    {
        return defense;
    }

    public void SetDefense(float defense)
    {
        this.defense = defense;
    }
    public void GetHit(float value)
    {
        // Damage is the hit minus defense, times the dodge value. A hit of 10 against defense 3
        // gives 7 with dodge 1 and 0 with dodge 0. A result at or below zero is shown as 0 and
        // costs no health.
        currentDamage = value - defense;
        // Needs an UpgradeController on the same GameObject.
        int dodge = gameObject.GetComponent<UpgradeController>().GetDodge();
        currentDamage = dodge * currentDamage;

        if (currentDamage > 0)
        {
            currentHealth = currentHealth - currentDamage;
            PlaySoundHit();
        }
        else
        {
            currentDamage = 0;
        }
        DamagePopUp();
    }

    void OnInput()
    {
        _direction = new Vector2(InputManager.GetMovementInput().x, InputManager.GetMovementInput().y);
    }

    void OnMove()
    {
        // Normalizing keeps diagonal speed equal to straight speed. Inside FixedUpdate,
        // Time.deltaTime is the fixed step, so speed 50 moves 5 units per second.
        rig.MovePosition(rig.position + _direction.normalized * (speed * 0.1f * Time.deltaTime));
    }

    private void SetMoveOrIdle()
    {
        anim.SetBool("isMove", _direction.sqrMagnitude > 0);
    }

    private void SetOtherMove()
    {
        // Horizontal input wins, so diagonals use the side layer, flipped when moving left. With
        // no input no layer changes, so idle keeps the last facing.
        if(direction.x != 0)
        {
            ResetLayers();
            anim.SetLayerWeight(2, 1);
            if (direction.x > 0) 
                sprite.flipX = false;
            else if(direction.x < 0) 
                sprite.flipX = true;
            
        }

        if(direction.y > 0 && direction.x == 0) 
        {
            ResetLayers();
            anim.SetLayerWeight(1, 1);
        }

        if (direction.y < 0 && direction.x == 0)
        {
            ResetLayers();
            anim.SetLayerWeight(0, 1);
        }
    }

    /// <summary>
    /// Clearing all three layers first leaves exactly one of them at weight 1.
    /// </summary>
    void ResetLayers()
    {
        anim.SetLayerWeight(0, 0);
        anim.SetLayerWeight(1, 0);
        anim.SetLayerWeight(2, 0);
    }
    void DamagePopUp()
    {
        GameObject newPop = Instantiate(HudManager.Instance.damegePopUp, gameObject.transform.position, Quaternion.identity);
        // Pushes the popup upward with a random sideways drift before it is destroyed after 0.6
        // seconds.
        newPop.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f), 1), ForceMode2D.Impulse);
        newPop.GetComponentInChildren<TextMeshProUGUI>().text = currentDamage.ToString();
        Destroy(newPop, 0.6f);
    }

    public void ApplyUpgrade(string upgradeName) 
    { 
        // Only HealthUpgrade is handled; any other name does nothing.
        if(upgradeName == "HealthUpgrade")
        {
            maxHealth = maxHealth + maxHealth; 
        }
    }
}
