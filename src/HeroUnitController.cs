/*
 * Controls a squad made of a single hero unit. OnInit creates that HeroUnit, parents it under this
 * object and keeps it in a one-element list, and most stat properties read from it, so nothing
 * else may run before OnInit. Walking and turning run locally first, then go from the owning
 * client through a Command to a ClientRpc that every client replays. Shooting calls its ClientRpc
 * directly. Movement coroutines take a sync flag so replays on other clients send no further
 * Command, and their RPC handlers skip the local squad, which has already run the motion.
 */
using UnityEngine;
 using System.Collections;
 using System.Collections.Generic;
 using UnityEngine.Networking;
 
 public class HeroUnitController : UnitController
 {
     [SerializeField] private HeroAudioController audioController;
     [SerializeField] private HeroAnimParams animParams;
     [SerializeField] private HeroUnit heroUnitPrefab;
 
     [SerializeField] private float movementSpeed = 3f;
     [SerializeField] private float turnSpeed = 0.5f;
 
     private Hero hero;
     private HeroUnit heroUnit;
     /// <summary>
     /// After OnInit this holds exactly heroUnit, so BaseUnits can expose it through the same IUnit
     /// list the base class uses.
     /// </summary>
     private List<HeroUnit> heroUnits;
 
     public override List<IUnit> BaseUnits => ListUtils.CastListUp<IUnit, HeroUnit>(heroUnits);
     public override string Name => heroUnit.Name;
     public override UnitType UnitType => heroUnit.UnitType;
     public override float BuildTime => heroUnit.BuildTime;
     public override int RespawnTime => heroUnit.RespawnTime;
     public override int AttackSpeed => heroUnit.AttackSpeed;
     public override int DamagePerSecond => heroUnit.DamagePerSecond;
     public override int Tier => 0;
     public override int PlayerXp => heroUnit.PlayerXp;
     public override int EnemyXp => heroUnit.EnemyXp;
     public override int Armor => heroUnit.Armor;
     public override int Speed => heroUnit.Speed;
     public override int Range => heroUnit.Range;
     public override int ScrapDrop => heroUnit.ScrapDrop;
     public override int FuelDrop => heroUnit.FuelDrop;
     public override int UraniumDrop => heroUnit.UraniumDrop;
     public override int Attack => heroUnit.Attack;
     
     /// <summary>
     /// A hero squad has one unit that attacks once, so these are fixed instead of read from
     /// heroUnit.
     /// </summary>
     public override int MaxUnits => 1;
     public override int NrOfAttacks => 1;
     public override Squat Squad => hero;
     /// <summary>
     /// Reuses the integer Speed stat as a float.
     /// </summary>
     public override float SpeedSeconds => heroUnit.Speed;
 
     public void SetMaxHealth(int maxHealth) => this.maxHealth = maxHealth;
     
     public override void OnKillUnit(int unitIndex) => audioController.HeroDie();
 
     /// <summary>
     /// Stats are forwarded straight from heroUnit, so there is nothing to compute, and every unit
     /// maps to index 0 because there is only one.
     /// </summary>
     protected override void CalculateStats() { }
     protected override int GetUnitIndex(IUnit unit) => 0;
 
     private void Awake()
     {
         // Fetched in Awake so it is ready before OnInit; it serves Squad, the local-ownership
         // checks and KillHero.
         hero = GetComponent<Hero>();
     }
 
     protected override void OnInit(ArmyDataModel dataModel)
     {
         heroUnit = HeroUnit.Create(dataModel, this, heroUnitPrefab, audioController);
         heroUnits = new List<HeroUnit>();
         heroUnits.Add(heroUnit);
 
         heroUnit.transform.SetParent(transform);
         heroUnit.transform.localPosition = Vector3.zero;
         audioController.SetType(heroUnit.Faction);
         audioController.Spawn();
     }
 
     protected override void OnGetHit(HitParams hitParams)
     {
         // Any hit raises the game-wide music combat intensity to 2 before the hero's hit sound
         // and damage are applied.
         DependenciesContainerMainGame.Instance.AudioController.SetMusicCombatIntensity(2);
         audioController.HeroGetHit();
         heroUnit.GetHit(hitParams.TotalAttack, hitParams.BattleId);
     }
 
     public override void StartAttack(Squat enemy)
     {
         heroUnit.StartShooting(enemy);
         // A Squat reference cannot travel over the network, so the RPC carries the enemy's NetId
         // and each client resolves it with ClientScene.FindLocalObject.
         RpcShoot(true, enemy.NetId);
     }
 
     public override void StopAttack()
     {
         RpcShoot(false, NetworkInstanceId.Invalid);
     }
     
     public override void StartWalking()
     {
         heroUnit.StartWalking();
         // The walk state is applied locally, then relayed; RpcWalk repeats it on every client,
         // including this one.
         CmdStartWalking();
     }
 
     public override void StopWalking()
     {
         heroUnit.StopWalking();
         CmdStopWalking();
     }
 
     [Command]
     public void CmdStartWalking()  => RpcWalk(true);
     [Command]
     public void CmdStopWalking()  => RpcWalk(false);
 
     [ClientRpc]
     public void RpcWalk(bool walk)
     {
         if (walk)
         {
             heroUnit.StartWalking();
         }
         else
         {
             heroUnit.StopWalking();
         }
     }
 
     [ClientRpc]
     public void RpcShoot(bool shoot, NetworkInstanceId enemyId)
     {
         if (shoot)
         {
             audioController.HeroStartShooting();
 
             GameObject enemyObj = ClientScene.FindLocalObject(enemyId);
             Squat enemy = enemyObj.GetComponent<Squat>();
             heroUnit.StartShooting(enemy);
         }
         else
         {
             audioController.HeroStopShooting();
             heroUnit.StopShooting();
         }
     }
 
     public override IEnumerator TurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds, System.Action<Quaternion> finishedHandler = null, bool sync = true)
     {
         if (sync)
         {
             CmdTurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds);
         }
         
         bool isLocal = hero.IsLocalSquat();
         
         Quaternion fromRotation = heroUnit.transform.localRotation;
         // The final facing is the direction from the mid point to the end point, e.g. mid (0,0,0)
         // and to (0,0,2) give facing +Z.
         Quaternion toRotation = Quaternion.LookRotation((toPosition - midPosition));
         
         Vector3 fromPos = Vector3.Lerp(fromPosition, midPosition, 0.5f);
         fromPos = transform.localPosition;
         // The curve runs from the current local position to halfway between mid and to, bending
         // through midPosition.
         Vector3 toPos = Vector3.Lerp(midPosition, toPosition, 0.5f);
         
         // t grows by deltaTime * currentSpeedSeconds, so a value of 2 makes the curve last about
         // half a second.
         for(float t = 0; t < 1; t += Time.deltaTime * currentSpeedSeconds)
         {
             Vector3 derivative = Bezier.GetDerivative(fromPos, midPosition, toPos, t);
             // The model faces along the curve's tangent at each frame.
             heroUnit.transform.localRotation = Quaternion.LookRotation(derivative);
             
             // Only the local squad moves the transform; other clients only rotate the model here.
             if (isLocal)
             {
                 transform.localPosition = Bezier.GetPoint(fromPos, midPosition, toPos, t);
             }
             
             yield return null;
         }
         
         if (isLocal)
         {
             transform.localPosition = toPos;
         }
         
         // The loop stops with t below 1, so the end pose is set exactly afterwards.
         heroUnit.transform.localRotation = toRotation;
 
         if (finishedHandler != null)
         {
             finishedHandler(toRotation);
         }
     }
 
     public override IEnumerator RotateAllUnitsRoutine(Quaternion toRotation, bool sync = true)
     {
         if (sync)
         {
             CmdRotateAllUnitsRoutine(toRotation);
         }
         
         Quaternion oldRotation = heroUnit.transform.localRotation;
         
         // With turnSpeed 0.5 the turn lasts about two seconds.
         for(float t = 0; t < 1; t += Time.deltaTime * turnSpeed)
         {
             heroUnit.transform.localRotation = Quaternion.Lerp(oldRotation, toRotation, t);
             yield return null;
         }
 
         heroUnit.transform.localRotation = toRotation;
     }
 
     [Command]
     public void CmdRotateAllUnitsRoutine(Quaternion rotation)
     {
         RpcRotateAllUnitsRoutine(rotation);
     }
 
     [ClientRpc]
     public void RpcRotateAllUnitsRoutine(Quaternion rotation)
     {
         // The local squad already ran this coroutine with sync true, so it must not run it again.
         if (hero.IsLocalSquat())
             return;
             
         StartCoroutine(RotateAllUnitsRoutine(rotation, false));
     }
     
     [Command]
     public void CmdTurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds)
     {
         RpcTurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds);
     }
 
     [ClientRpc]
     public void RpcTurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds)
     {
         if (hero.IsLocalSquat())
             return;
             
         // Passes sync false so the replay does not send another Command and loop back through the
         // server.
         StartCoroutine(TurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds, null, false));
     }
     
     public void KillHero()
     {
         // Death handling is delegated to the Squat on this object.
         hero.Die();
     }
 }
