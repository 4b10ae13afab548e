/*
 * Drives a spawned attack projectile. During an initial delay it keeps turning toward the aim
 * input and can stay hidden. After that it moves, plays its shoot sound once and counts down to
 * self-destruction. Touching an enemy calls Paralyze or Reverse on its EnemyBehaviour, chosen by
 * the name given through SetStandName. Touching most other tagged objects can spawn effect prefabs
 * and can switch a hammer into returning toward its parent. The projectile is then destroyed
 * unless it is marked indestructible. Nothing runs while the game is paused or isFraction is set.
 */
using UnityEngine;

public class Magic : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private string nameStand;

    [Header("Settings")]
    [SerializeField] private bool isHidening;
    [SerializeField] private float speed;
    [SerializeField] private float lifeTimer;
    /// <summary>
    /// Seconds elapsed since the delay ended, compared with lifeTimer, so the lifetime starts
    /// counting only once the projectile moves.
    /// </summary>
    private float currlife;
    [SerializeField] private bool isFollow = true;
    [SerializeField] private float stopTimer;
    /// <summary>
    /// Seconds since spawn, compared with stopTimer to switch from aiming to moving.
    /// </summary>
    private float currStop;
    [SerializeField] private float instantiateMagicDuration;
    [SerializeField] private GameObject instantiateMagicPrefab;
    [SerializeField] private bool canInstantiateMagic;
    /// <summary>
    /// instantiateMagic clears this before the destroy check in OnTriggerEnter2D, so a projectile
    /// that spawns a prefab is destroyed on that same hit.
    /// </summary>
    [SerializeField] private bool indestructible;
    [SerializeField] private bool isFraction;

    [Header("ShadowWhisper")]
    [SerializeField] private bool isShadow;
    [SerializeField] private GameObject shadowMagic;
    [SerializeField] private int shadowMagicDuration;

    [Header("ThunderRose")]
    [SerializeField] private bool isHammer;
    [SerializeField] private bool canFollow;

    [Header("Audio")]
    [SerializeField] protected AudioClip clipShoot;
    [SerializeField] protected AudioClip clipTap;
    /// <summary>
    /// Cleared after the first play, so the shoot clip sounds once per projectile.
    /// </summary>
    [SerializeField] private bool canAudioShoot = true;

    /// <summary>
    /// Last stick direction above the deadzone, reused while onGamePadUse is set so the aim holds
    /// after the stick is released.
    /// </summary>
    [SerializeField] private Vector3 lastAimDirection;
    [SerializeField] private bool onGamePadUse;

    
    void Update()
    {
        if (!GameManager.Instance.IsPause)
        {
            if (!isFraction)
            {
                currStop += Time.deltaTime;
                if(currStop >= stopTimer)
                {
                    // Translate works in local space, so the projectile travels along the right
                    // axis that Aim rotated during the delay.
                    if(isFollow) transform.Translate(Vector3.right * Time.deltaTime * speed);
                    if(canFollow) FollowStand();
                    if(isHidening) gameObject.GetComponent<Animator>().speed = 1;

                    PlayAudioShoot();

                    sprite.enabled = true;

                    currlife += Time.deltaTime;
                    // With stopTimer 0.5 and lifeTimer 2, the object is destroyed about 2.5
                    // seconds after spawn.
                    if (currlife >= lifeTimer) Destroy(gameObject);
                }
                else
                {
                    // Aim runs only during the delay, so the direction is fixed once movement
                    // starts.
                    Aim();
                    if(isHidening)
                    {
                        // The animation is frozen and the sprite hidden until the delay ends; once
                        // moving, the sprite is enabled each frame whatever isHidening holds.
                        gameObject.GetComponent<Animator>().speed = 0;
                        sprite.enabled = false;
                    }
                }
            }
        }
    }

    private void PlayAudioShoot()
    {
        if (canAudioShoot)
        {
            ManagerSound.Instance.PlayAudioAttack(clipShoot);
            canAudioShoot = false;
        }
    }

    public void SetStandName(string name)
    {
        nameStand = name;
    }

    /// <summary>
    /// Stick input beyond 0.1 on either axis wins and is remembered. Otherwise the direction runs
    /// from this object's screen position to the mouse, but the remembered stick direction stays in
    /// use until the mouse actually moves.
    /// </summary>
    private void Aim()
    {
        float horizontalAim = InputManager.GetAim().x;
        float verticalAim = InputManager.GetAim().y;
        Vector3 aimDirection = lastAimDirection;

        // Se após o calculos, for true, está usando o controle
        if (Mathf.Abs(horizontalAim) > 0.1f || Mathf.Abs(verticalAim) > 0.1f)
        {
            aimDirection = new Vector3(horizontalAim, verticalAim, 0f);
            lastAimDirection = aimDirection;
            onGamePadUse = true;
        }
        else // Se passar para false, está usando o mouse
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 playerScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            aimDirection = new Vector3(mousePos.x - playerScreenPos.x, mousePos.y - playerScreenPos.y, 0f);

            // Se o mouse estiver em movimento, volta a usar o mouse
            if(IsMouseMoving()) onGamePadUse = false;
        }

        if(onGamePadUse) aimDirection = lastAimDirection;

        // Atan2 gives the z rotation in degrees: aim (0,1) gives 90 and (-1,0) gives 180. In the
        // second case flipY keeps the sprite upright.
        float angle = Mathf.Atan2(aimDirection.y, aimDirection.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        sprite.flipY = aimDirection.x < 0;
    }

    /// <summary>
    /// Any nonzero legacy mouse axis delta this frame counts as movement.
    /// </summary>
    private bool IsMouseMoving()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        return mouseX != 0 || mouseY != 0;
    }

    /// <summary>
    /// Requires a parent. Each frame it closes the fraction speed times deltaTime of the remaining
    /// gap, about 8% at speed 5 and 60 fps. Distance is measured before the move, and within 0.8
    /// units destruction is scheduled one second later.
    /// </summary>
    private void FollowStand()
    {
        float dist = Vector2.Distance(transform.position, transform.parent.position); // Pega a distancia entre o this e o pai
        Vector2 dir = (transform.position - transform.parent.position).normalized; // Pega a direção

        transform.position = Vector2.Lerp(transform.position,transform.parent.position, speed * Time.deltaTime); // Seta a nova posição
        if (dist <= 0.8f) Destroy(gameObject, 1); // Se chegar perto de 0.8, vai destruir o objeto
    }

    private void instantiateMagic()
    {
        // The spawned prefab has no rotation and is removed after instantiateMagicDuration
        // seconds.
        Destroy(Instantiate(instantiateMagicPrefab, transform.position, Quaternion.identity), instantiateMagicDuration);
        indestructible = false;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Enemy effects run before and independently of the tag filter below. Enemies are not
        // excluded there, so an enemy hit also runs the impact branch.
        if (coll.CompareTag("Enemy"))
        {
            Debug.Log(nameStand);
            // Names must match the string passed to SetStandName exactly; the enemy needs an
            // EnemyBehaviour.
            if (nameStand == "Shadow Whisper") coll.gameObject.GetComponent<EnemyBehaviour>().Paralyze();
            if (nameStand == "ClockSword") coll.gameObject.GetComponent<EnemyBehaviour>().Reverse();
        }

        // Player, Bullet, Coletable, Stand and Contemptible objects pass through without impact
        // effects or destruction.
        if (coll.gameObject.tag != "Player" && coll.gameObject.tag != "Bullet" && coll.gameObject.tag != "Coletable" && coll.gameObject.tag != "Stand" && coll.gameObject.tag != "Contemptible") // Se não for colidido com o player
        {
            if(isHammer)
            {
                ManagerSound.Instance.PlayAudioAttack(clipTap);
                // The hammer stops moving forward and starts FollowStand, heading back to its
                // parent.
                canFollow = true;
                isFollow = false;
            }

            if (canInstantiateMagic) instantiateMagic();
            // The integer duration is used as seconds.
            if (isShadow) Destroy(Instantiate(shadowMagic, transform.position, Quaternion.identity), shadowMagicDuration);
            if (!indestructible)
            {
                Destroy(gameObject);
            }
        }
    }
}
