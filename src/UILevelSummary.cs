/*
 * Holds a serialized reference to a level summary window and has no behaviour of its own.
 */
using UnityEngine;

public class UILevelSummary : MonoBehaviour
{
    public UILevelSummaryWindow summaryWindow;
}
