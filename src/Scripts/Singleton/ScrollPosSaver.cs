using UnityEngine;

/**
 * @brief     scroll용 transform 관리 class
 */
public class ScrollPosSaver : MonoBehaviour
{
}
