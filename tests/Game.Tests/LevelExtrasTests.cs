/*
 * Tests for a running level's power-ups, assistant and passive cards, enemy kinds and status
 * effects. Each test plays through TestGame, whose Do steps issue input and wait game time. The
 * helpers rewrite global stats, active cards and the prefabs' spawn data so a wave holds just the
 * case under test. Checks read global stats, slot charges, live clones counted by name and UI
 * labels, including those the war room shows after the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelTests;
using E = GlobalData.Gnomepedia.EnemyType;
using P = PowerupData.POWERUP_ID;
using S = GlobalData.PlayerStats;

/// <summary>The level's power-ups, assistants, other enemy kinds and status effects.</summary>
public class LevelExtrasTests
{
    /// <summary>The prefab of an enemy kind, as the maps' waves hold it.</summary>
    static Enemy Kind(E kind)
    {
        // Searches every map's managers and waves and takes the first enemy prefab of that kind.
        // First throws an InvalidOperationException if no wave anywhere holds it.
        return Grid.prefabFactory.listBackground.SelectMany(b => b.GetComponent<Background>().enemyManager).SelectMany(m => m.spawnCountMatrix)
            .SelectMany(w => w.enemySpawnList).Select(s => s.enemy).First(e => e.properties.enemyType == kind);
    }

    /// <summary>Makes the map's chosen manager send only this kind, count at a time; the map is selected.</summary>
    static void Only(E kind, int count, int map = 0, int manager = 0)
    {
        // The map is selected first, and the same number indexes listBackground, so the manager
        // belongs to the chosen map.
        GlobalData.SelectMapId((MapTable.MAP_ID)map);
        EnemyManager m = Grid.prefabFactory.listBackground[map].GetComponent<Background>().enemyManager[manager];
        // Replaces the whole spawn list with one wave-1 entry in which total, minimum and maximum
        // counts are all equal and the interval is fixed at 30. Only(E.GREEN, 2) means two greens
        // arriving together.
        m.spawnCountMatrix = new List<EnemyManager.SpawnCountMatrix> { new EnemyManager.SpawnCountMatrix {
            wave = 1, totalCount = count, minSpawnCount = count, maxSpawnCount = count, minInterval = 30, maxinterval = 30,
            enemySpawnList = new List<EnemyManager.SpawnCountMatrix.EnemySpawn> { new EnemyManager.SpawnCountMatrix.EnemySpawn { enemy = Kind(kind) } } } };
    }

    /// <summary>Throws an enemy kind's shot at a spot, as that enemy would.</summary>
    static Projectile Throw(E kind, Vector3 at, float speedX = 300)
    {
        // Owned by the enemy and given only a horizontal speed; speedX 0 leaves the shot without
        // horizontal motion at the spot given.
        Projectile p = Object.Instantiate(Kind(kind).properties.attackSettings.attackProjectile, at, Quaternion.identity).GetComponent<Projectile>();
        p.owner = GameConstants.Owner.ENEMY;
        p.GetComponent<Rigidbody2D>().velocity = new Vector2(speedX, 0);
        return p;
    }

    static Vector3 Cart { get { return GameHost.Find("cage").transform.position; } }
    static UIPowerSlot Slot(int n) { return GameHost.Find("slot_pow_" + n).GetComponent<UIPowerSlot>(); }
    static UIPowerPanel Panel { get { return GameHost.Find("panel_power_t2").GetComponent<UIPowerPanel>(); } }
    /// <summary>
    /// Counts only active objects whose name is the prefab name plus "(Clone)", the suffix
    /// Instantiate adds, so inactive clones do not count.
    /// </summary>
    static int Count(string name) { return Engine.SceneObjects().Count(o => o.name == name + "(Clone)" && o.activeInHierarchy); }
    static bool Shown(string name) { return GameHost.Find(name) != null; }

    static void Slots(P offensive, int charges, P defensive = P.NONE)
    {
        // Index 0 is the offensive slot and index 1 the defensive one. Both get the same charges,
        // even a NONE slot.
        S.powerUp[0] = offensive; S.powerCharges[0] = charges;
        S.powerUp[1] = defensive; S.powerCharges[1] = charges;
    }

    static void Cards(params UpgradeCardData.CARD_ID[] cards)
    {
        // Cards are appended to the active list and applied together, so repeated calls add to
        // earlier ones.
        GlobalData.ActiveUpgrades.cardIdList.AddRange(cards);
        GlobalData.ActiveUpgrades.ApplyUpgrades();
    }

    [Fact]
    public void ADropShotOutOfItsParachuteChargesItsSlotAndAnEnemyHitChangesIt()
    {
        using (TestGame g = Play())
        {
            // Red drops are forced on every second and blue ones off. Red is switched off again
            // once a drop exists, so Find sees a single drop.
            PowerupManager red = GameHost.Find("powerup_manager_red").GetComponent<PowerupManager>();
            red.spawnChance = 1; red.spawnInterval = 1;
            GameHost.Find("powerup_manager_blue").GetComponent<PowerupManager>().spawnChance = 0;
            g.Do("down touch_pad", "up touch_pad", "wait 1");
            red.spawnChance = 0;
            PowerUp drop = GameHost.Find("powerup_drop(Clone)").GetComponent<PowerUp>();
            int index = drop.powerUpDataIndex;
            Throw(E.BOMBER, drop.transform.position, 0);
            g.Do("wait 0.1");
            // An enemy hit moves the drop one step round three choices: from index 2 it goes to 0.
            Assert.Equal((index + 1) % 3, drop.powerUpDataIndex);
            g.Do("down button_fire");
            Parachute chute = drop.GetComponentInChildren<Parachute>();
            // Steers the cart toward the falling chute for at most 40 steps of a quarter second,
            // stopping once the parachute object is inactive.
            for (int i = 0; i < 40 && chute.gameObject.activeInHierarchy; i++)
                g.Do("drag touch_pad 0 " + 1.5f * (chute.transform.position.y - 30), "wait 0.25");
            g.Do("up button_fire", "wait 2");
            // The slot now holds the offensive load-out entry at the shifted index.
            Assert.Equal(GlobalData.PowerLoadOut.offensiveLoadOut[(index + 1) % 3], S.powerUp[0]);
            Assert.Equal(3, Slot(1).ChargesLeft());
            Assert.Equal("3", GameHost.Find("slot_pow_1/icon/charges").GetComponent<UnityEngine.UI.Text>().text);
            Vector3 at = new Vector3(-300, 100, 0);
            GameObject orb = Object.Instantiate(Grid.prefabFactory.powerUpChargeOrbOffensive, at, Quaternion.identity);
            g.Do("wait 0.2");
            Assert.InRange(Vector3.Distance(orb.transform.position, at), 0, 75);
        }
    }

    [Fact]
    public void ASlotAddsEachDropsOrbChargesUpToItsCap()
    {
        using (TestGame g = Play(1, () => { Slots(P.MAGIC_MISSILE, 44, P.HEAL); Cards(UpgradeCardData.CARD_ID.RED_CHARGE_UP); }))
        {
            Assert.Equal(44, Slot(1).ChargesLeft());
            Assert.Equal(44, Slot(2).ChargesLeft());
            // Assigning the same power twice leaves 50 charges, the cap asserted with
            // RED_CHARGE_UP in play.
            Panel.AssignPower(Grid.dataFactory.FindPowerUpbyId(P.POWER_BURST), 0);
            Panel.AssignPower(Grid.dataFactory.FindPowerUpbyId(P.POWER_BURST), 0);
            Assert.Equal(P.POWER_BURST, S.powerUp[0]);
            Assert.Equal(50, S.powerCharges[0]);
        }
    }

    [Fact]
    public void OffensivePowerUpsSpendTheirChargesAfterTheirCooldownAndFireTheirShots()
    {
        using (TestGame g = Play(1, () => Slots(P.MAGIC_MISSILE, 3)))
        {
            // The first press fires three missiles. The second comes during the cooldown, so no
            // new missiles appear and only one charge is spent.
            g.Do("press POW_SLOT_1");
            Assert.Equal(3, Count("magic_missile"));
            g.Do("press POW_SLOT_1");
            Assert.Equal(3, Count("magic_missile"));
            Assert.Equal(2, Slot(1).ChargesLeft());
            var shots = new (P id, string prefab, int count)[] { (P.MAGIC_MISSILE_II, "magic_missile", 2), (P.POWER_BURST, "power_burst", 1),
                (P.WIND_BLADE, "wind_blade", 1), (P.ELECTRO_ORB, "electro_orb", 1), (P.CHAIN_LIGHTNING, "chain_lightning", 1),
                (P.WIND_BOOMERANG, "wind_boomerang", 1), (P.FLAME_THROW, "flame", 1) };
            foreach (var s in shots)
            {
                // Three seconds lets the cooldown end before each power is swapped in and fired.
                g.Do("wait 3");
                Panel.AssignPower(Grid.dataFactory.FindPowerUpbyId(s.id), 0);
                int before = Count(s.prefab), charges = Slot(1).ChargesLeft();
                g.Do("down button_pow_1", "up button_pow_1");
                Assert.Equal(before + s.count, Count(s.prefab));
                // Each use costs the charges field from the power's data.
                Assert.Equal(charges - Grid.dataFactory.FindPowerUpbyId(s.id).charges, Slot(1).ChargesLeft());
            }
            // With a single charge left, the next use empties the slot and clears the saved power
            // to NONE.
            Panel.powerSlot[0].SetCharge(1);
            g.Do("wait 1", "press POW_SLOT_1");
            Assert.False(Slot(1).IsOccupied());
            Assert.Equal(P.NONE, S.powerUp[0]);
        }
    }

    [Fact]
    public void ThePowersChargesLeftAtTheLevelsEndAreShownInTheWarRoomAndSaved()
    {
        string path;
        int left;
        using (TestGame g = Play(1, () => { Slots(P.MAGIC_MISSILE, 3); S.currentWave = 5; }))
        {
            // Keeps the save folder so the second game can start from what the first one wrote.
            path = g.DataPath;
            int before = Slot(1).ChargesLeft();
            g.Do("press POW_SLOT_1");
            Fell(g, 30);
            g.Do("wait 13.2");
            left = Slot(1).ChargesLeft();
            Assert.True(left > 0 && left < before);
            g.Do("click SummaryNext", "wait 4");
            // This is the charges label WarRoomScene puts under the offensive icon.
            Assert.Equal(left.ToString(), GameHost.Find("PowerUpOffensive/Charges").GetComponent<UnityEngine.UI.Text>().text);
        }
        // A new game on the same folder reads the count back from saved data, not from the first
        // game's memory.
        using (TestGame g = new TestGame(path))
        {
            g.Do("wait 4", "press Fire1", "wait 0.5");
            Assert.Equal(left.ToString(), GameHost.Find("PowerUpOffensive/Charges").GetComponent<UnityEngine.UI.Text>().text);
        }
    }

    [Fact]
    public void DefensivePowerUpsRepairRestockCureShieldTheCartGuardTheBarnAndSlowTheEnemies()
    {
        using (TestGame g = Play(2, () => Slots(P.NONE, 20, P.HEAL)))
        {
            // Expected values chain from 20/20: heal brings life to 25, restock brings stock to
            // 25, cure gives life 26, shell gives 29, and the barrier gives stock 28.
            S.life = 20; S.stock = 20;
            g.Do("press POW_SLOT_2");
            Assert.Equal(25, S.life);
            foreach (var s in new (P id, int life, int stock)[] { (P.RESTOCK, 25, 25), (P.CURE, 26, 25), (P.SHELL, 29, 25), (P.BARRIER, 29, 28) })
            {
                // Waits 1.1 s before each swap and press.
                g.Do("wait 1.1");
                Panel.AssignPower(Grid.dataFactory.FindPowerUpbyId(s.id), 0);
                g.Do("press POW_SLOT_2");
                Assert.Equal(s.life, S.life);
                Assert.Equal(s.stock, S.stock);
            }
            Assert.NotNull(GameHost.Find("cage").GetComponentInChildren<ProtectiveShield>());
            Throw(E.BOMBER, Cart + Vector3.left * 100);
            g.Do("wait 0.5");
            // The shell takes the bomber's shot, so life stays 29.
            Assert.Equal(29, S.life);
            Assert.NotNull(GameHost.Find("BARN").GetComponentInChildren<ProtectiveShield>());
            Enemy thief = Enemies().First();
            // An enemy placed 60 units left of the barn must lose all its life to the barrier
            // within 0.2 s.
            thief.transform.position = GameHost.Find("BARN").transform.position + Vector3.left * 60;
            g.Do("wait 0.2");
            Assert.Equal(0, thief.collideablePart.life);
            g.Do("wait 1");
            Panel.AssignPower(Grid.dataFactory.FindPowerUpbyId(P.SLOW_TIME), 0);
            g.Do("press POW_SLOT_2");
            // Slow time sets 0.15 on the level and on every enemy and is back to 1 after 5 s.
            Assert.Equal(0.15f, LevelManager.EnemyTimeScale);
            Assert.All(Enemies(), e => Assert.Equal(0.15f, e.GetComponent<EnemyPhysicObject>().TimeScale));
            g.Do("wait 5");
            Assert.Equal(1f, LevelManager.EnemyTimeScale);
        }
    }

    [Fact]
    public void TheCartsShellLastsItsWholeDuration()
    {
        using (TestGame g = Play(1, () => Slots(P.NONE, 5, P.SHELL)))
        {
            // The shell must still be there at 14.9 s and gone by 16.1 s.
            g.Do("press POW_SLOT_2", "wait 14.9");
            Assert.NotNull(GameHost.Find("cage").GetComponentInChildren<ProtectiveShield>());
            g.Do("wait 1.2");
            Assert.Null(GameHost.Find("cage").GetComponentInChildren<ProtectiveShield>());
        }
    }

    [Fact]
    public void OnAnEmptyFieldTheNextEnemyComesAtOnce()
    {
        // Two greens, but one at a time. The 30-second interval would delay the second, so its
        // arrival within 6 s of killing the first shows an empty field skips the wait.
        using (TestGame g = Play(1, () => { Only(E.GREEN, 2); EnemyManager.SpawnCountMatrix w = Grid.prefabFactory.listBackground[0].GetComponent<Background>().enemyManager[0].spawnCountMatrix[0]; w.minSpawnCount = w.maxSpawnCount = 1; }, 10))
        {
            Enemy first = Enemies().Single();
            first.collideablePart.life = 0;
            g.Do("wait 6");
            Assert.Contains(Enemies(), e => e != first);
        }
    }

    [Fact]
    public void AssistantCardsThrowTrapsShootArrowsAndLaunchBouldersAndPassiveCardsActAtTheirMark()
    {
        var seen = new HashSet<string>();
        using (TestGame g = Play(1, () => { S.currentWave = 5; Cards(UpgradeCardData.CARD_ID.CALTROPS, UpgradeCardData.CARD_ID.BOW_N_ARROW,
            UpgradeCardData.CARD_ID.CATAPULT, UpgradeCardData.CARD_ID.SHELL_10_PERCENT, UpgradeCardData.CARD_ID.RED_SPAWN_UP); }))
        {
            // RED_SPAWN_UP puts the red drop chance at 0.6, to three decimals.
            Assert.Equal(0.6f, GameHost.Find("powerup_manager_red").GetComponent<PowerupManager>().spawnChance, 3);
            // Polls once a second for 25 s, recording each assistant projectile kind seen alive.
            for (int i = 0; i < 25; i++)
            {
                g.Do("wait 1");
                foreach (string s in new[] { "caltrops", "arrow", "boulder" }) if (Count(s) > 0) seen.Add(s);
            }
            Assert.Equal(3, seen.Count);
            // Dropping life to 2 should set off the passive card: within 0.1 s life is 5 and the
            // cart is shielded.
            S.life = 2;
            g.Do("wait 0.1");
            Assert.Equal(5, S.life);
            Assert.NotNull(GameHost.Find("cage").GetComponentInChildren<ProtectiveShield>());
        }
    }

    [Fact]
    public void RechargeCardsRefillTheOccupiedSlotsAtEachWave()
    {
        using (TestGame g = Play(1, () => { Slots(P.MAGIC_MISSILE, 1); Cards(UpgradeCardData.CARD_ID.RECHARGE_50); }))
        {
            // RECHARGE_50 lifts the occupied slot from 1 to 25 charges, while the empty defensive
            // slot stays unoccupied.
            Assert.Equal(25, Slot(1).ChargesLeft());
            Assert.Equal(25, S.powerCharges[0]);
            Assert.False(Slot(2).IsOccupied());
        }
    }

    [Fact]
    public void BuildersRaiseACannonThatFiresAndATotemWhoseMagicBuffsEnemies()
    {
        using (TestGame g = Play(1, () => Only(E.ENGINEER, 1), 27))
        {
            Cannon cannon = GameHost.Find("BUILD").GetComponentInChildren<Cannon>();
            Assert.True(cannon.IsComplete());
            Assert.Contains(Enemies(), e => e.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("MAN_CANNON"));
            int balls = 0;
            // Waits up to 15 s for the first cannonball clone.
            for (int i = 0; i < 15 && balls == 0; i++) { g.Do("wait 1"); balls = Count("cannonball"); }
            Assert.True(balls > 0);
        }
        using (TestGame g = Play(1, () => Only(E.SHAMAN_HEALER, 3, 2), 30))
        {
            Assert.True(GameHost.Find("BUILD").GetComponentInChildren<ShamanTotem>().IsComplete());
            // Some enemy must have life 3 and a status bubble, the totem's buff.
            Assert.Contains(Enemies(), e => e.collideablePart.life == 3 && e.GetComponentInChildren<EnemyStatusBubble>() != null);
        }
    }

    [Fact]
    public void MountedRidersThrowThenJumpAndThePiratesParrotsFlyAtTheCart()
    {
        // The mounted kind holds two Enemy components; the second, index 1, is the rider, whose
        // attack rate is raised.
        using (TestGame g = Play(1, () => { Only(E.WINGRIDER_AXEMAN, 1, 2, 1); Kind(E.WINGRIDER_AXEMAN).GetComponentsInChildren<Enemy>()[1].properties.attackSettings.attackRate = 100; }, 12))
        {
            Mount mount = Enemies().OfType<Mount>().Single();
            Assert.True(mount.Rider.IsMounted);
            int axes = 0;
            // Polls while the rider is mounted, for at most 16 s, keeping the most axes seen at
            // once.
            for (int i = 0; i < 16 && mount.Rider.IsMounted; i++) { g.Do("wait 1"); axes = System.Math.Max(axes, Count("axe")); }
            Assert.True(axes > 0);
            Assert.False(mount.Rider.IsMounted);
            g.Do("wait 1");
            // After jumping, the rider is no longer parented to the mount and is in a state tagged
            // PARACHUTE.
            Assert.True(mount.Rider.transform.parent != mount.transform);
            Assert.True(mount.Rider.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("PARACHUTE"));
        }
        using (TestGame g = Play(1, () => Only(E.PIRATE, 1, 2), 22))
        {
            Enemy pirate = Enemies().Single(e => e.properties.enemyType == E.PIRATE);
            Assert.True(pirate.AttackSignal);
            EnemyParrot[] parrots = Engine.SceneObjects().SelectMany(o => o.GetComponentsInChildren<EnemyParrot>()).ToArray();
            Assert.Equal(3, parrots.Length);
            float x = parrots[0].transform.position.x;
            g.Do("wait 2");
            // The first parrot must move more than 90 units along x in 2 s.
            Assert.True(parrots[0].transform.position.x > x + 90);
        }
    }

    [Fact]
    public void ShieldsDeflectShotsAndTheScavengersBallAbsorbsThem()
    {
        using (TestGame g = Play(2, () => Only(E.BLUEGREEN, 1, 2)))
        {
            g.Do("hold Vertical -1", "wait 9", "hold Fire1 1");
            bool deflected = false;
            for (int i = 0; i < 20 && !deflected; i++)
            {
                g.Do("wait 0.25");
                // A deflected player bullet shows up as an active bullet owned by the enemy. The
                // check polls every quarter second for up to 5 s.
                deflected = Engine.SceneObjects().Any(o => o.name == "bullet(Clone)" && o.activeInHierarchy && o.GetComponent<Projectile>().owner == GameConstants.Owner.ENEMY);
            }
            Assert.True(deflected);
        }
        using (TestGame g = Play(2))
        {
            // The absorber ball prefab is read from the scavenger. Zero gravity keeps it where it
            // is placed.
            GameObject prefab = Build.Get<GameObject>(Kind(E.SCAVENGER).GetComponent<EnemyScavenger>(), "absorberBallPrefab");
            GameObject ball = Object.Instantiate(prefab, Cart + Vector3.left * 200, Quaternion.identity);
            ball.GetComponent<Rigidbody2D>().gravityScale = 0;
            g.Do("hold Fire1 1", "hold Fire1 0", "wait 0.3");
            Assert.Equal(0, Count("bullet"));
            Assert.True(ball.activeInHierarchy);
            // After absorbing the shot, the ball moves upward at 100, to one decimal.
            Assert.Equal(100f, ball.GetComponent<Rigidbody2D>().velocity.y, 1);
            Projectile potion = Throw(E.ALCHEMIST, new Vector3(-300, 0, 0), 0);
            // The potion's hit effect is cleared; it must still be gone within 3 s.
            potion.prefabHitEffect = null;
            g.Do("wait 3");
            Assert.False(potion.gameObject.activeInHierarchy);
        }
        using (TestGame g = Play(2, () => Only(E.BLUEGREEN, 1, 2)))
        {
            Collideable shield = Enemies().Single(e => e.properties.enemyType == E.BLUEGREEN).GetComponentsInChildren<Collideable>().Single(c => c.reaction == Collideable.CollisionReaction.DEFLECTS);
            // Damage 2 against life 1 means one burn tick breaks the shield, and the test expects
            // that tick within 0.2 s.
            shield.life = 1;
            DamageOverTime burn = new GameObject("burn").AddComponent<DamageOverTime>();
            burn.damage = 2; burn.interval = 1;
            burn.transform.SetParent(shield.transform);
            g.Do("wait 0.2");
            Assert.False(shield.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void EnemyShotsConfuseOrBlindTheCartUntilCuredOrWornOff()
    {
        using (TestGame g = Play(2, () => Slots(P.NONE, 5, P.CURE)))
        {
            Throw(E.ALCHEMIST, Cart + Vector3.left * 60);
            g.Do("wait 0.3");
            // The potion costs one life and confuses the cart, so the next bullet flies with a
            // vertical component.
            Assert.Equal(29, S.life);
            Assert.True(Shown("status_confuse"));
            g.Do("hold Fire1 1", "hold Fire1 0");
            Assert.NotEqual(0, GameHost.Find("bullet(Clone)").GetComponent<ProjectileStraight>().direction.y);
            Throw(E.MAGE, Cart + Vector3.left * 60);
            g.Do("wait 2", "hold Fire1 1", "wait 1.2", "hold Fire1 0");
            Assert.True(Shown("status_blind"));
            // Blind after the mage's shot, holding fire for 1.2 s gives two bullets.
            Assert.Equal(2, Count("bullet"));
            // Cure clears both effects without changing life.
            g.Do("press POW_SLOT_2");
            Assert.False(Shown("status_confuse") || Shown("status_blind"));
            Assert.Equal(29, S.life);
            Throw(E.MAGE, Cart + Vector3.left * 60);
            // A fresh blind is still there at 20 s and gone by 22 s.
            g.Do("wait 20");
            Assert.True(Shown("status_blind"));
            g.Do("wait 2");
            Assert.False(Shown("status_blind"));
        }
    }
}
