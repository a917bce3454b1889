using UnityEngine.Events;
using UnityEngine;

/*
 * Holds events that other objects subscribe to
 */
public class eventManager : MonoBehaviour
{
    public UnityEvent onPlayerHitGround;
    public UnityEvent onPhaseChange;
}
