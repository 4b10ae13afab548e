/*
 * Rotates a weapon toward the aim input each unpaused frame and fires bullets from the muzzle
 * while fire input is given and the cooldown has elapsed. The cooldown is TimerGun, halved at
 * Start when the reload upgrade is stored in PlayerPrefs. currTimerGun accumulates frame time and
 * resets to zero on each shot. Aim runs before Shoot, so each bullet spawns with this frame's
 * rotation.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Weapon : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform muzzle;
    [SerializeField] private GameObject bullet;
    [SerializeField] protected SpriteRenderer sprite;

    [Header("Settings")]
    [SerializeField] private float damege;
    [SerializeField] private float timerGun;
    [SerializeField] private float currTimerGun;

    [SerializeField] private Vector3 lastAimDirection;
    [SerializeField] private bool onGamePadUse;

    public float TimerGun { get => timerGun; set => timerGun = value; }

    private void Start()
    {
        ApplyUpgrade();
    }

    void Update()
    {
        if (!GameManager.Instance.IsPause)
        {
           currTimerGun += Time.deltaTime;

           Aim();
           Shoot();
        }
    }

    /// <summary>
    /// Each call halves TimerGun again, so calling it twice with the upgrade quarters the cooldown:
    /// 0.4 becomes 0.2, then 0.1.
    /// </summary>
    public void ApplyUpgrade()
    {
        if (PlayerPrefs.GetInt("Upgrade_ReloadSpeedUpgrade") > 0)
        {
            TimerGun /= 2;
        }
    }

    private void Shoot()
    {
        // The timer keeps growing past TimerGun while not firing, so the first press after idling
        // fires at once.
        if(currTimerGun >= TimerGun)
        {
            if(InputManager.GetFireInput()) 
            {
                Instantiate(bullet, muzzle.position, transform.rotation);
                PlayerBehaviour.Instance.PlaySoundAttack();
                currTimerGun = 0;
            }
        }
    }

    private void Aim()
    {
        float horizontalAim = InputManager.GetAim().x;
        float verticalAim = InputManager.GetAim().y;
        Vector3 aimDirection = lastAimDirection;

        // Se após o calculos, for true, está usando o controle
        if(Mathf.Abs(horizontalAim) > 0.1f || Mathf.Abs(verticalAim) > 0.1f)
        {
            aimDirection = new Vector3(horizontalAim, verticalAim, 0f);
            lastAimDirection = aimDirection;
            onGamePadUse = true;
        }else // Se passar para false, está usando o mouse
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 playerScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            aimDirection = new Vector3(mousePos.x - playerScreenPos.x, mousePos.y - playerScreenPos.y, 0f);

            // Se o mouse estiver em movimento, volta a usar o mouse
            if(IsMouseMoving()) onGamePadUse = false;
        }

        if(onGamePadUse) aimDirection = lastAimDirection;

        float angle = Mathf.Atan2(aimDirection.y, aimDirection.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        sprite.flipY = aimDirection.x < 0;
    }

    private bool IsMouseMoving()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        return mouseX != 0 || mouseY != 0;
    }
}
