using UnityEngine;

/// <summary>
/// Fires the projectiles it holds: a copy appears at the controller, facing its way.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public GameObject[] WeaponLists;

    public void LaunchWeapon(int index)
    {
        Instantiate(WeaponLists[index], transform.position, transform.rotation);
    }
}
