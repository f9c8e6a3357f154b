/*
 * Asset holding a localized name and an icon, both private and set in the Inspector.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Player Item Data", menuName = "Database/Player Item Data", order = 0)]
public class PlayerItem : ScriptableObject
{
    [SerializeField]
    private LocalizedText   name;
    [SerializeField]
    private Sprite          icon;
}
