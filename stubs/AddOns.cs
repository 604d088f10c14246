// Small replacements for the outside add-ons the scripts use: the first-person player pack, the
// touch controls and the launcher. Only the members the game calls, written from its callers.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100;
    public float maximumHitPoints = 100;
}

public class CameraControl : MonoBehaviour { public GameObject playerObj; }

public class PlayerWeapons : MonoBehaviour
{
    public Animator C4anim;
    /// <summary>Puts the charge in hand.</summary>
    public void C4On() => C4anim.gameObject.SetActive(true);
    public void C4Off() => C4anim.gameObject.SetActive(false);
}

public class WeaponBehavior : MonoBehaviour { public int ammo; }
public class CharacterDamage : MonoBehaviour { }
public class NPCAttack : MonoBehaviour { }
public class WaypointGroup : MonoBehaviour { }
public class LevelLoadFade : MonoBehaviour { }

public class AI : MonoBehaviour
{
    public bool followPlayer;
    public bool leadPlayer;
    public WaypointGroup waypointGroup;
}

public class InputControl : MonoBehaviour
{
    public enum Control { KeyBoard, Mobile }
    public Control control;
}

public class TouchController : MonoBehaviour
{
    public TouchStick[] sticks;
    public TouchZone[] touchZones;
}

public class TouchStick { public bool disableGui, enableGetAxis = true; }
public class TouchZone { public bool disableGui, enableGetKey = true; }

/// <summary>The touch controls' buttons, held as the host holds Input's.</summary>
public static class CFInput
{
    public static bool GetButton(string buttonName) => Input.GetButton(buttonName);
}

namespace Stores
{
    public class WeaponController : MonoBehaviour
    {
        public void LaunchWeapon()
        {
            var weapon = GetComponent<WeaponBehavior>();
            if (weapon.ammo > 0) weapon.ammo--;
            Debug.Log("Missile launched, ammo " + weapon.ammo);
        }

        public void SwitchWeapon() => Debug.Log("Weapon switched");
    }
}
