/*
 * Spawns assist prefabs for the player's active upgrade cards when the level starts, unless demo
 * mode is set. Each card id in GlobalData.ActiveUpgrades is sorted into one of three marker
 * groups. Each card that matches gets its own prefab from the prefab factory, created as a child
 * of that marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField]
    private bool demoMode;

    public List<EnemyManager> enemyManager;

    public GameObject barn;

    [SerializeField]
    private Transform assistKookaiMarker;

    [SerializeField]
    private Transform assistKikiMarker;

    [SerializeField]
    private Transform assistMonomMarker;

    // Start is called before the first frame update
    private void Start()
    {
        // In demo mode no upgrade assists are created at all.
        if (!demoMode)
        {
            LoadAssistUpgrades();
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void LoadAssistUpgrades()
    {
        foreach (UpgradeCardData.CARD_ID id in GlobalData.ActiveUpgrades.cardIdList)
        {
            bool createAssist = false;
            // This default applies only when no branch matches, and then createAssist stays false,
            // so the default is never used.
            Transform parent = assistKookaiMarker;

            // Four caltrop or trap cards map to the Kookai marker, two arrow cards to Kiki and two
            // catapult cards to Monom, and other ids are skipped.
            if (
                id == UpgradeCardData.CARD_ID.CALTROPS ||
                id == UpgradeCardData.CARD_ID.LOADS_OF_CALTROPS ||
                id == UpgradeCardData.CARD_ID.MORE_CALTROPS ||
                id == UpgradeCardData.CARD_ID.BEAR_TRAPS
            )
            {
                createAssist = true;
                parent = assistKookaiMarker;
            }
            else if (
                id == UpgradeCardData.CARD_ID.BOW_N_ARROW ||
                id == UpgradeCardData.CARD_ID.FIRE_ARROWS
            )
            {
                createAssist = true;
                parent = assistKikiMarker;
            }
            else if (
                id == UpgradeCardData.CARD_ID.CATAPULT ||
                id == UpgradeCardData.CARD_ID.CATAPULT_II
            )
            {
                createAssist = true;
                parent = assistMonomMarker;
            }

            if (createAssist)
            {
                // Each qualifying card creates a separate instance, so two caltrop cards put two
                // assists on the same marker. The dictionary indexer throws if a card id has no
                // prefab entry.
                GameObject assist = UnityEngine.Object.Instantiate(
                    Grid.prefabFactory.upgradePrefabs.dictionary[id],
                    parent.position,
                    Quaternion.identity,
                    parent
                );
            }
        }
    }
}
