/*
 * Holds a serialized reference to a continue window and has no behaviour of its own.
 */
using UnityEngine;

public class UIContinue : MonoBehaviour
{
    public UIContinueWindow continueWindow;

}
