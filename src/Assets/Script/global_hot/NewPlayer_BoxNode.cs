using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wage;

/// <summary>
/// 清晰框
/// </summary>
public class NewPlayer_BoxNode : MonoBehaviour
{
}
