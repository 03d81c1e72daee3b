using UnityEngine;

// Only held in fields.
public class PlayerScript : MonoBehaviour
{
}
