using UnityEngine;

// Only held in fields.
public class GunShoot : MonoBehaviour
{
}
