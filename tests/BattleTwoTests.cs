/*
 * Plays a started match frame by frame and checks battle rules from the outside: squad volleys and
 * the loot they leave, taking loot, harvester trips, the hero, dock buttons and boost, damage per
 * second, building units and camera shake. Each test opens a match with BattleTests.StartMatch. It
 * places the player's squad through dock and field taps in PlaceSquad and puts an enemy on the
 * peer's ArmyStructure through EnemySquad. EngineHost.RunUntil then advances frames until a
 * condition holds or the frame limit runs out, and the test fails on a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle's fights, loot, hero, harvester and constructor, from a match the lobby has started.</summary>
public class BattleTwoTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so the next test's
    /// StartMatch begins from a reset engine host.
    /// </summary>
    public void Dispose() => EngineHost.Reset();

    /// <summary>Places the player's first squad next to the constructor and waits until the player controls it.</summary>
    private static Army PlaceSquad(ArmyStructure local)
    {
        // Dock slot 1 places the squad that is read back below as local.Armies[1], so the button
        // number and that index have to stay in step.
        BattleTests.TapDock("ArmyButton1");
        // GetFields returns fields within two steps of the constructor; First throws when none
        // passes IsValidDestination(false), which fails the test at this point.
        BattleTests.Tap(FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false)));
        // The squad can be commanded only once the input state reaches ControlSquad, so the wait
        // comes before any later tap; 300 frames is the limit.
        Assert.True(EngineHost.RunUntil(() => local.GetComponent<PlayerInput2>().PlayerInputState == PlayerInputState.ControlSquad, 300));
        return local.Armies[1];
    }

    /// <summary>The other player places a squad of two units of the given parts on a free field at the given distance from the field.</summary>
    private static Army EnemySquad(ArmyStructure local, Field near, int distance, params int[] parts)
    {
        // GetFields returns every field up to the distance, so the filter keeps only the ring
        // exactly that far away; with distance 2, fields one step away are skipped.
        Field field = FieldGroup.Instance.GetFields(near, distance).First(f => f.Coordinates.DistanceTo(near.Coordinates) == distance && f.IsValidDestination(false));
        // The enemy is made on the other player's structure, so it belongs to the peer and not to
        // the local player.
        ArmyStructure peer = BattleTests.Peer(local);
        // The given parts are passed to ArmyDataModel.Create, and field.Position decides where the
        // army appears.
        peer.CmdCreateArmy(ArmyDataModel.Create(9, parts, 1, 2, UnitType.Infantry), 1, field.Position);
        Army enemy = peer.Armies[1];
        // Set here so that callers can read and tap enemy.CurrentField as soon as this method
        // returns.
        enemy.CurrentField = field;
        return enemy;
    }

    [Fact]
    public void TappingAnEnemyInSightMakesTheSquadShootItEveryAttackSpeedSecondsUnitByUnitUntilItDiesAndLeavesLoot()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Army army = PlaceSquad(local);
        // An enemy the first volley kills, tapped while the squad walks: the walk ends, and the next attack starts.
        Army weak = EnemySquad(local, army.CurrentField, 2, 8);
        BattleTests.Tap(FieldGroup.Instance.GetFields(army.CurrentField, 1).First(f => f.IsValidDestination(false) && f.Coordinates.DistanceTo(weak.CurrentField.Coordinates) <= 2));
        Assert.True(army.ArmyStats.Moving);
        BattleTests.Tap(weak.CurrentField);
        // UnityEngine.Object overloads ==, so weak == null becomes true once the army's object is
        // destroyed, even though the variable still holds the reference.
        Assert.True(EngineHost.RunUntil(() => weak == null && !army.ArmyStats.Moving && !army.IsAttacking, 2000));

        Army enemy = EnemySquad(local, army.CurrentField, 2, 1, 2);
        Field field = enemy.CurrentField;
        // Health changes are recorded per enemy unit, together with the frame time, so that hits
        // can be grouped into volleys later.
        var units = enemy.GetComponent<ArmyUnitController>().Units;
        // The health sequence below is checked against units[0].MaxHealth for every enemy unit, so
        // all units are expected to start with the same health.
        int unitHealth = units[0].MaxHealth;
        var hits = new List<(float time, int unit, int health)>();
        for (int i = 0; i < units.Count; i++)
        {
            // Each handler captures its own copy of the index; the for-loop variable i is shared,
            // so capturing it would give every handler its final value.
            int unit = i;
            units[i].OnChangeHealth += health => hits.Add((Time.time, unit, health));
        }

        var deaths = new List<int>();
        enemy.OnBeforeUnitDies += deaths.Add;

        BattleTests.Tap(field);
        Assert.True(army.IsAttacking);
        Assert.True(EngineHost.RunUntil(() => enemy == null, 2000));

        Assert.Equal(2, deaths.Count);
        // Hits that share one Time.time value count as one volley.
        var volleys = hits.GroupBy(h => h.time).ToList();
        // The last volley is left out of the count, so only the earlier volleys must hold one hit
        // for each unit of the squad, for example five hits from a five-unit squad.
        Assert.All(volleys.Take(volleys.Count - 1), volley => Assert.Equal(army.GetComponent<ArmyUnitController>().Units.Count, volley.Count()));
        // Consecutive volleys must be AttackSpeed seconds apart, compared to one decimal place.
        Assert.All(volleys.Zip(volleys.Skip(1)), pair => Assert.Equal(army.AttackSpeed, pair.Second.Key - pair.First.Key, 1));
        // Each enemy unit must lose exactly Attack per hit; with MaxHealth 60 and Attack 4, for
        // example, its recorded healths would be 56, 52, 48 and so on.
        Assert.All(hits.GroupBy(h => h.unit), unit => Assert.Equal(Enumerable.Range(0, unit.Count()).Select(n => unitHealth - army.Attack * (n + 1)), unit.Select(h => h.health)));
        // The field no longer holds the destroyed army, but it keeps the loot the army left,
        // marked as the player's.
        Assert.Null(field.Squat);
        Assert.True(field.FieldWithLoot && field.LootSpawned && field.YourLoot);
        Assert.NotNull(field.bigLootPile);
    }

    [Fact]
    public void TappingThePlayersLootPileTakesItInStagesIntoFuelUraniumAndScrap()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Army army = PlaceSquad(local);
        Army enemy = EnemySquad(local, army.CurrentField, 2, 1, 5);
        Field field = enemy.CurrentField;
        BattleTests.Tap(field);
        Assert.True(EngineHost.RunUntil(() => enemy == null, 2000));
        PlayerDataModel player = DependenciesContainer.Instance.PlayerDataModel;
        var before = (player.Fuel, player.Uranium, player.Scrap);
        // The pile from this enemy holds 6 fuel, 2 uranium and 12 scrap.
        Assert.Equal((6, 2, 12), (field.Fuel, field.Uranium, field.Scrap));

        // The first tap moves half of the pile to the player (3, 1 and 6) and leaves the rest on
        // the field; the second tap moves the other half.
        BattleTests.Tap(field);
        // Taking loot moves the camera's local x away from zero.
        Assert.NotEqual(0f, Camera.main.transform.localPosition.x);
        Assert.Equal((before.Fuel + 3, before.Uranium + 1, before.Scrap + 6), (player.Fuel, player.Uranium, player.Scrap));
        Assert.True(field.FieldWithLoot);
        BattleTests.Tap(field);
        Assert.Equal((before.Fuel + 6, before.Uranium + 2, before.Scrap + 12), (player.Fuel, player.Uranium, player.Scrap));
        Assert.False(field.FieldWithLoot);
        // bigLootPile is compared with ==, which UnityEngine.Object overloads; Assert.Null would
        // check for a real null reference and fail on an object that has only been destroyed.
        Assert.True(field.bigLootPile == null);
    }

    [Fact]
    public void TheHarvesterMinesTheLargestScrapPoolAndUnloadsTheScrapAtTheConstructorAgainAndAgain()
    {
        ArmyStructure local = BattleTests.StartMatch(() =>
        {
            // The two scrap pools differ in size, and the fuel pool stands apart from both; the
            // harvester has to choose the (8, 7) pool.
            BattleTests.At(4, 10).SetResource(ResourceType.Scrap, 1);
            BattleTests.At(8, 7).SetResource(ResourceType.Scrap, 2);
            BattleTests.At(4, 3).SetResource(ResourceType.Fuel, 3);
        });
        ResourcePool pool = BattleTests.At(8, 7).ResourcePool;
        Harvester harvester = local.Harvester;
        PlayerDataModel player = DependenciesContainer.Instance.PlayerDataModel;
        int scrap = player.Scrap;

        Assert.True(EngineHost.RunUntil(() => harvester.Resources.Scrap > 0, 1000));
        Assert.True(harvester.CurrentField.IsNeighbor(pool.Field));
        Assert.True(EngineHost.RunUntil(() => harvester.CurrentTargetType == HarvesterTarget.ReturnResources, 1000));
        // By these assertions the pool at (8, 7) starts with 200 and the one at (4, 10) with 100;
        // one load takes 20, leaving 180, while the smaller pool stays untouched.
        Assert.Equal(200 - 20, pool.Resources);
        Assert.Equal(20, harvester.Resources.Scrap);
        Assert.Equal(100, BattleTests.At(4, 10).ResourcePool.Resources);

        // Unloading happens within the constructor's FieldRadius and adds exactly the 20 carried
        // to the player's scrap.
        Assert.True(EngineHost.RunUntil(() => player.Scrap > scrap, 1000));
        Assert.True(harvester.CurrentField.Coordinates.DistanceTo(local.Constructor.CurrentField.Coordinates) <= local.Constructor.FieldRadius);
        Assert.True(EngineHost.RunUntil(() => harvester.CurrentTargetType == HarvesterTarget.Resources, 1000));
        Assert.Equal(scrap + 20, player.Scrap);
        // A second trip to the same pool takes another 20, leaving 160, so the cycle repeats.
        Assert.True(EngineHost.RunUntil(() => pool.Resources == 200 - 40, 1000));
    }

    [Fact]
    public void OnTheSeedArenaTheHarvesterSetsOffForTheLargestScrapPool()
    {
        ArmyStructure local = MatchEndTests.StartMatch(out _);

        // The null-conditional chain returns null until the harvester and its field exist, and
        // comparing with true turns that null into false instead of failing the wait.
        Assert.True(EngineHost.RunUntil(() => local.Harvester?.CurrentField?.IsNeighbor(BattleTests.At(10, 7)) == true, 2000));
        // The tracks scroll from the first trip on.
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("HarvesterThreadsMovement"));
    }

    [Fact]
    public void TheHeroSpawnsWithThePlayersFactionWalksShootsTakesHitsAndDiesWithItsExplosion()
    {
        ArmyStructure local = BattleTests.StartMatch();
        // Dock slot 0 places the hero, which is read back as local.Armies[0]; the cast throws if
        // that slot does not hold a Hero.
        BattleTests.TapDock("ArmyButton0");
        Field start = FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false));
        BattleTests.Tap(start);
        Hero hero = (Hero)local.Armies[0];
        HeroUnit unit = hero.GetComponentInChildren<HeroUnit>();
        Assert.Equal(DependenciesContainer.Instance.PlayerDataModel.faction, unit.Faction);
        Assert.NotNull(unit.GetComponentInChildren<HeroInGameAnimationAudioHandler>());
        Assert.True(EngineHost.RunUntil(() => local.GetComponent<PlayerInput2>().PlayerInputState == PlayerInputState.ControlSquad, 300));

        Field target = FieldGroup.Instance.GetFields(start, 2).First(f => f.Coordinates.DistanceTo(start.Coordinates) == 2 && f.IsValidDestination(false));
        BattleTests.Tap(target);
        // Once the hero stops walking on the target field, its x position must match the field's x
        // to two decimal places.
        Assert.True(EngineHost.RunUntil(() => hero.CurrentField == target && !hero.FieldUnit.Walking, 2000));
        Assert.Equal(target.Position.x, hero.transform.position.x, 2);

        Army enemy = EnemySquad(local, target, 2, 1, 5);
        BattleTests.Tap(enemy.CurrentField);
        // Within 100 frames, at least one Bullet must exist, which shows that the hero has started
        // firing.
        Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Bullet>().Length > 0, 100));
        var healths = new List<int>();
        unit.OnHealthChanged += healths.Add;
        // The enemy is ordered to attack the hero directly, so the hero loses health until it
        // dies.
        enemy.AttackSquat(hero);
        Assert.True(EngineHost.RunUntil(() => hero == null, 2000));

        // Each hit takes 6 from 40, and the last value is clamped to zero: 34, 28, 22, 16, 10, 4,
        // 0.
        Assert.Equal(Enumerable.Range(1, healths.Count).Select(n => Math.Max(0, 40 - 6 * n)), healths);
        Assert.NotNull(enemy);
        // The enemy survives, but the hero's shots must have brought its units' total health below
        // 2 × 60.
        Assert.True(enemy.GetComponent<ArmyUnitController>().Units.Sum(u => u.Health) < 2 * 60);
        Assert.NotNull(GameObject.Find("HeroExplosion(Clone)"));
    }

    [Fact]
    public void TheConstructorAndHarvesterDockButtonsFocusThemAndBoostSpeedsThePlayersSquadUpUntilStopped()
    {
        ArmyStructure local = BattleTests.StartMatch();
        // StartBoost is pressed before any squad exists, and the map camera must be enabled.
        UIInput.Click(GameObject.Find("StartBoost"));
        Assert.True(FieldMapCamera.instance.enabled);
        Army army = PlaceSquad(local);
        Army enemy = EnemySquad(local, army.CurrentField, 3, 1, 2);
        Transform camera = FieldMapCamera.instance.transform;
        // For the harvester and for the constructor, the dock button must return control and bring
        // the camera within 0.01 of the unit on x and z.
        foreach (var (button, squat) in new (string, Squat)[] { ("HarvesterButton", local.Harvester), ("ConstructorButton", local.Constructor) })
        {
            BattleTests.TapDock(button);
            Assert.True(EngineHost.RunUntil(() => local.GetComponent<PlayerInput2>().PlayerInputState == PlayerInputState.ControlSquad &&
                Math.Abs(camera.position.x - squat.transform.position.x) < 0.01f && Math.Abs(camera.position.z - squat.transform.position.z) < 0.01f, 2000));
        }

        ArmyStats stats = army.ArmyStats;
        UIInput.Click(GameObject.Find("StartBoost"));
        // Boost sets CurrentSpeedSeconds to twice DefaultSpeedSeconds, and the phone vibrates. It
        // applies to the player's squad only, so the enemy's value stays at its default.
        Assert.Equal(2 * stats.DefaultSpeedSeconds, stats.CurrentSpeedSeconds);
        Assert.True(PhoneVibrate.VibratingUntil > Time.time);
        Assert.Equal(enemy.ArmyStats.DefaultSpeedSeconds, enemy.ArmyStats.CurrentSpeedSeconds);
        UIInput.Click(GameObject.Find("StopBoost"));
        // StopBoost returns the squad's CurrentSpeedSeconds to its default.
        Assert.Equal(stats.DefaultSpeedSeconds, stats.CurrentSpeedSeconds);
    }
    /// <summary>The bullets fired in the next frames.</summary>
    private static int BulletsFired(int frames)
    {
        // Bullets that already exist are excluded; the set counts a bullet that lives across
        // several frames only once.
        var before = new HashSet<Bullet>(UnityEngine.Object.FindObjectsOfType<Bullet>());
        var fired = new HashSet<Bullet>();
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
            fired.UnionWith(UnityEngine.Object.FindObjectsOfType<Bullet>().Where(b => !before.Contains(b)));
        }
        return fired.Count;
    }

    [Fact]
    public void SquadsAndTheHeroReportTheirDamagePerSecondAndTheHeroFiresOneBulletAtATime()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Army army = PlaceSquad(local);
        // Parts 1 and 2 give 2 + 1 damage per second (and 2 + 4 armour); the hero's part 12 gives 6 (armour 5).
        Assert.Equal((3, 3), (army.DamagePerSecond, army.UnitController.DamagePerSecond));
        BattleTests.TapDock("ArmyButton0");
        Field start = FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false));
        BattleTests.Tap(start);
        Hero hero = (Hero)local.Armies[0];
        Assert.Equal((6, 6), (hero.DamagePerSecond, hero.GetComponentInChildren<HeroUnit>().DamagePerSecond));
        // Waiting for ArmyInput as well makes sure the hero itself takes commands before the enemy
        // is tapped.
        Assert.True(EngineHost.RunUntil(() => local.GetComponent<PlayerInput2>().PlayerInputState == PlayerInputState.ControlSquad && hero.GetComponent<ArmyInput>().enabled, 300));

        Army enemy = EnemySquad(local, start, 2, 1, 5);
        BattleTests.Tap(enemy.CurrentField);
        Assert.True(hero.IsAttacking);
        // A shot at most every two intervals of 0.2 s: 8 in 3 s.
        Assert.InRange(BulletsFired(90), 1, 8);
    }

    [Fact]
    public void TappingAnEnemyTwiceWhileTheSquadWalksOffFromAnAttackStartsOneAttackOnTheNextField()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Army army = PlaceSquad(local);
        Army enemy = EnemySquad(local, army.CurrentField, 2, 1, 5);
        // The squad is already attacking when it is sent to walk away, so the taps below arrive
        // during a walk that interrupts an attack.
        BattleTests.Tap(enemy.CurrentField);
        Assert.True(army.IsAttacking);

        BattleTests.Tap(FieldGroup.Instance.GetFields(army.CurrentField, 1).First(f => f.IsValidDestination(false) && f.Coordinates.DistanceTo(enemy.CurrentField.Coordinates) <= 2));
        Assert.True(army.ArmyStats.Moving);
        var hits = new List<float>();
        foreach (Unit unit in enemy.GetComponent<ArmyUnitController>().Units) unit.OnChangeHealth += _ => hits.Add(Time.time);
        // Two taps on the same enemy during the walk must still produce a single attack.
        BattleTests.Tap(enemy.CurrentField);
        BattleTests.Tap(enemy.CurrentField);
        Assert.True(EngineHost.RunUntil(() => hits.Count > 0 && !army.ArmyStats.Moving, 2000));
        // One more frame passes, and then the squad must still be attacking.
        EngineHost.Frame();
        Assert.True(army.IsAttacking);
        // The first volley must hold exactly one hit per squad unit; two attacks running at once
        // would put twice as many hits at that time.
        Assert.Equal(army.GetComponent<ArmyUnitController>().Units.Count, hits.Count(t => t == hits[0]));
    }

    [Fact]
    public void ABuiltUnitJoinsTheSquadTheUnitsOfATurnedSquadTurnFromTheirFacingAndTheCameraShakesAboutItsPlace()
    {
        ArmyStructure local = BattleTests.StartMatch();
        Army army = PlaceSquad(local);
        var controller = army.GetComponent<ArmyUnitController>();
        Transform root = controller.Units[0].transform.parent;
        // Building one unit brings the squad to six distinct units, and the new unit shares the
        // same parent transform as the first.
        controller.Build(controller.UnitPrefab);
        Assert.Equal(6, controller.Units.Distinct().Count());
        Assert.Same(root, controller.Units[5].transform.parent);
        // 120 frames let the new unit settle before the facing check.
        EngineHost.Frames(120);

        army.FieldUnit.Orientation = 90f;
        UnitVisuals visuals = controller.Units[1].UnitVisuals;
        Quaternion facing = visuals.transform.localRotation;
        // Moving a unit's destination right after a 90° turn must leave its rotation unchanged,
        // within 0.1 degree.
        visuals.DestinationPosition += new Vector3(1f, 0f, 0f);
        Assert.Equal(0f, Quaternion.Angle(facing, visuals.transform.localRotation), 1);

        Transform camera = Camera.main.transform;
        // The chained assignment moves the camera to local x 5 and y 3, keeps its z, and stores
        // that same vector as place.
        Vector3 place = camera.localPosition = new Vector3(5f, 3f, camera.localPosition.z);
        DependenciesContainer.Instance.ScreenShake.ShakeCamera();
        // For ten frames, every shake offset must stay within 0.8 of place on x and on y.
        for (int i = 0; i < 10; i++)
        {
            Assert.InRange(camera.localPosition.x, place.x - 0.8f, place.x + 0.8f);
            Assert.InRange(camera.localPosition.y, place.y - 0.8f, place.y + 0.8f);
            EngineHost.Frame();
        }
    }

    [Fact]
    public void AHarvesterStoppedOnItsWayHarvestsOnItsNextTrip()
    {
        ArmyStructure local = BattleTests.StartMatch(() => BattleTests.At(11, 7).SetResource(ResourceType.Scrap, 2));
        Harvester harvester = local.Harvester;
        // After StopAction, 300 frames pass without the harvester loading any scrap.
        harvester.StopAction();
        EngineHost.Frames(300);
        Assert.Equal(0, harvester.Resources.Scrap);

        // Moving the harvester back into HarvesterMoveState restarts its trip, and it then loads
        // scrap.
        harvester.TransitionState(harvester.GetComponent<HarvesterMoveState>());
        Assert.True(EngineHost.RunUntil(() => harvester.Resources.Scrap > 0, 2000));
    }
}
