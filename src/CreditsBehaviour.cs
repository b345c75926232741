using UnityEngine;

/// <summary>
/// It declares no members of its own.
/// </summary>
public class CreditsBehaviour : MonoBehaviour
{
}
