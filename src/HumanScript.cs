using UnityEngine;

// Only held in fields.
public class HumanScript : MonoBehaviour
{
}
