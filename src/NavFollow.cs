using UnityEngine;

// Only held in fields.
public class NavFollow : MonoBehaviour
{
}
