using UnityEngine;

/// <summary>
/// Named by GameplayController's gameMenu field; it has no behaviour of its own.
/// </summary>
public class GameMenu : MonoBehaviour {
}
