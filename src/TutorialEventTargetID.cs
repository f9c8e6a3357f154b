/*
 * Names the targets a tutorial event can refer to as string constants in the nested TargetID
 * class, with items listing all 14 of them in declaration order.
 */
using UnityEngine;

public class TutorialEventTargetID : Enumeration
{
    public class TargetID
    {
        /// <summary>
        /// Each value equals its constant's name; references read TutorialEventTargetID.TargetID.X.
        /// </summary>
        public const string SwipeArea       = "SwipeArea";
        public const string FireButton      = "FireButton";
        public const string HeartIcon       = "HeartIcon";
        public const string ResourcesIcon   = "ResourcesIcon";
        public const string Powerup         = "Powerup";
        public const string PowerupParachute         = "PowerupParachute";
        public const string PowerupSlotOffensive     = "PowerupSlotOffensive";
        public const string PowerupSlotDefensive     = "PowerupSlotDefensive";
        public const string RepairButton     = "RepairButton";
        public const string RestockButton     = "RestockButton";
        public const string PowerupSlot     = "PowerupSlot";
        public const string PowerupListItem     = "PowerupListItem";
        public const string AssignButton            = "AssignButton";
        public const string UpgradeSlot             = "UpgradeSlot";
    }

    /// <summary>
    /// Kept in step with TargetID by hand; a constant left out here is absent from this list.
    /// </summary>
    public static readonly string[] items = {
        TargetID.SwipeArea,
        TargetID.FireButton,
        TargetID.HeartIcon,
        TargetID.ResourcesIcon,
        TargetID.Powerup,
        TargetID.PowerupParachute,
        TargetID.PowerupSlotOffensive,
        TargetID.PowerupSlotDefensive,
        TargetID.RepairButton,
        TargetID.RestockButton,
        TargetID.PowerupSlot,
        TargetID.PowerupListItem,
        TargetID.AssignButton,
        TargetID.UpgradeSlot,
    };
}
