/*
 * Fight-scene tests of spells, projectiles, damage boxes and the buffs spells apply, built on
 * FightTests' EnterFight, QuietField, Spawn and RunUntil. Spells are cast either by dragging a
 * card with a host command or by posting SKILL_RELEASE through XJEventManager with full energy.
 * Several tests edit shared attack and character config entries before casting to force a path, a
 * pass-through kind or an effect. Enemies spawned as 10101 start at 80 blood, and damage
 * assertions trace attack values through a 0.15 / 1.15 reduction.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game.Tests.FightTests;

namespace Game.Tests
{
    /// <summary>Spells dragged onto the field and the camera pan, projectiles, buffs.</summary>
    public class SpellTests
    {
        // The spell card stands at screen (100, 50) in the skill bar; screen x 760 is world x 0.98 under a camera at 0.
        const string CastAtOne = "drag 100 50 760 300";

        [Fact]
        public void DraggingASpellCardOntoEnemiesSpendsItsEnergyAndHurtsThem()
        {
            EnterFight(null, new[] { "10000" });
            QuietField();
            // The pan moves the camera 3 units right, so the cast lands near world x 0.98 + 3 =
            // 3.98, and a 3-wide box there covers 3.2 and 4.3 but not 8.
            Play.Host.Command("drag 900 400 500 400");
            Assert.Equal(3f, Camera.main.transform.position.x);

            // the fire spell's 3-wide box on the ground row under the finger, 3 units to the right after the pan
            Character near = Spawn("10101", TeamType.Opponent, 4.3f);
            Character nearToo = Spawn("10101", TeamType.Opponent, 3.2f);
            Character far = Spawn("10101", TeamType.Opponent, 8f);
            FightSceneManager.Instance.CurrentEnergy = 50;
            Play.Host.Command(CastAtOne);
            // the leader's 30 x (1 - 0.15 / 1.15) x 1.2 (the spell's level 2) = 31.3, on each in the box
            Assert.Equal(80 - 31, near.Blood);
            Assert.Equal(80 - 31, nearToo.Blood);
            Assert.Equal(80, far.Blood);
            // The cast spends energy from 50, leaving between 20 and 25.
            Assert.InRange(FightSceneManager.Instance.CurrentEnergy, 20, 25);
            Assert.True(SceneController.Instance.isSkillRelease);
        }

        [Fact]
        public void ASpellReleasedOverTheSkillBarOrShortOfEnergyIsNotCast()
        {
            EnterFight(null, new[] { "10000" });
            QuietField();
            Character enemy = Spawn("10101", TeamType.Opponent, 1.3f);
            FightSceneManager.Instance.CurrentEnergy = 50;
            // Released at (250, 60), still over the skill bar, the drag casts nothing and energy
            // stays at 50 or more.
            Play.Host.Command("drag 100 50 250 60");
            Assert.True(FightSceneManager.Instance.CurrentEnergy >= 50);

            FightSceneManager.Instance.CurrentEnergy = 20;
            // At 20 energy the same drag that casts at 50 does nothing, and the enemy keeps its 80
            // blood.
            Play.Host.Command(CastAtOne);
            Assert.True(FightSceneManager.Instance.CurrentEnergy >= 20);
            Assert.Equal(80, enemy.Blood);
        }

        /// <summary>Two swordsmen standing still at 2 and 4, a player's archer far to their left.</summary>
        static Character[] StandingPair(out Character archer)
        {
            EnterFight();
            QuietField();
            // Zeroes forward and warning speed on the 101 data before spawning; one frame then
            // lets the spawned characters start.
            CharacterData swordsman = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["101"];
            swordsman.speed_forward = swordsman.speed_warning = 0;
            archer = Spawn("102", TeamType.Player, -6f);
            Character[] pair = { Spawn("10101", TeamType.Opponent, 2f), Spawn("10101", TeamType.Opponent, 4f) };
            PlayerLoop.RunFrame();
            return pair;
        }

        [Fact]
        public void AnArrowHitsTheFirstEnemyInItsPath()
        {
            EnterFight();
            QuietField();
            Spawn("102", TeamType.Player, 0f);
            Character first = Spawn("10101", TeamType.Opponent, 3f);
            Character second = Spawn("10101", TeamType.Opponent, 3.6f);

            // Waits up to 2 seconds for the first hit, then half a second more in which the enemy
            // 0.6 units behind must stay untouched.
            RunUntil(() => first.Blood < first.MaxBlood, 2);
            PlayerLoop.RunSeconds(0.5f);
            // the archer's 20 x (1 - 0.15 / 1.15) = 17.4
            Assert.Equal(80 - 17, first.Blood);
            Assert.Equal(80, second.Blood);
        }

        /// <summary>The archer's arrow made the given kind, reaching 12, shot at the far swordsman of the pair.</summary>
        static Character[] Shoot(PassThroughType kind, PathType path)
        {
            Character[] pair = StandingPair(out Character archer);
            ProjectileData arrow = StrategyGameData.Instance.attackDataConfig.projectileDataDictionary["1002"];
            arrow.passThroughType = kind;
            arrow.pathType = path;
            // A reach of 12 carries the arrow from the archer at -6 past both targets at 2 and 4.
            arrow.distance = 12;
            // Fired at the far swordsman's aim point; a second and a half lets it arrive.
            Projectile_Wiard.CreateProjectile(arrow, archer, archer.AttackBasePoint, Vector2.zero, pair[1], pair[1].AimPoint, "1002");
            PlayerLoop.RunSeconds(1.5f);
            return pair;
        }

        [Fact]
        public void ADamagePassShotHurtsAllOnItsWayAndANoDamagePassOneOnlyWhereItComesDown()
        {
            Character[] pair = Shoot(PassThroughType.DamagePass, PathType.StraightLine_NoTarget);
            // Each takes the archer's 17: 80 - 17 = 63.
            Assert.Equal(63, pair[0].Blood);
            Assert.Equal(63, pair[1].Blood);

            // aimed at the far one's feet, it flies through the near one
            pair = Shoot(PassThroughType.NoDamagePass, PathType.StraightLine_AimTarget);
            Assert.Equal(80, pair[0].Blood);
            Assert.Equal(63, pair[1].Blood);
        }

        [Fact]
        public void AParabolaShotWithNoTargetFromALeftFacingShooterStillRises()
        {
            EnterFight();
            QuietField();
            Character archer = Spawn("10201", TeamType.Opponent, 3f);
            PlayerLoop.RunFrame();
            // An opponent faces left, so FacingDirection is -1.
            Assert.Equal(-1, archer.FacingDirection);
            ProjectileData arrow = StrategyGameData.Instance.attackDataConfig.projectileDataDictionary["1002"];
            arrow.pathType = PathType.Parabola_NoTarget;
            // 30 degrees up, mirrored to the left
            arrow.degree = 30;
            Projectile_Wiard.CreateProjectile(arrow, archer, archer.AttackBasePoint, Vector2.zero, null, Vector3.zero, "1002");
            Projectile_Wiard shot = Object.FindObjectOfType<Projectile_Wiard>();
            // Velocity is read right after creation: x negative for the left-facing shooter, y
            // positive from the 30 degree lift though there is no target.
            Assert.True(shot.Rigidbody2D.velocity.x < 0);
            Assert.True(shot.Rigidbody2D.velocity.y > 0);
        }

        [Fact]
        public void AOneTargetBoxGivesTheNearestTheHitPartOfItsOwnCollider()
        {
            EnterFight();
            QuietField();
            Character swordsman = Spawn("101", TeamType.Player, 0f);
            Character far = Spawn("10101", TeamType.Opponent, 1.5f);
            Character near = Spawn("10101", TeamType.Opponent, 0.6f);
            // the far one comes first in the box's results; the box picks the near one, whose collider says Head
            CharacterHurtBox nearHurtBox = near.GetComponentInChildren<CharacterHurtBox>();
            // Tag and field are set apart so the result shows which one the box reads.
            nearHurtBox.gameObject.tag = "Head";
            nearHurtBox.hurtPosition = CharacterPart.Body;
            PlayerLoop.RunFrame();
            // Box 1001 is owned by the player swordsman at 0; of the two in reach, the one at 0.6
            // is nearer than the one at 1.5.
            DamageBox.CreateDamageBox(StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary["1001"], swordsman, new DamageBoxInfo { AttackId = "1001" });
            PlayerLoop.RunFrame();
            Assert.True(near.Blood < near.MaxBlood);
            Assert.Equal(80, far.Blood);
            // The hit part comes from the collider's tag, overwriting the Body set above.
            Assert.Equal(CharacterPart.Head, nearHurtBox.hurtPosition);
        }

        [Fact]
        public void ASpellBoxHurtsOneWhoComesIntoItWhileAnEarlierTargetStaysInIt()
        {
            EnterFight(null, new[] { "10000" });
            QuietField();
            Character first = Spawn("10101", TeamType.Opponent, 1f);
            PlayerLoop.RunSeconds(0.5f);
            Cast("10000", first);
            // Allows up to 0.1 seconds for the fire's first damage.
            RunUntil(() => first.Blood < first.MaxBlood, 0.1f);
            // the first still stands in the fire's box as the second comes into it
            Character second = Spawn("10101", TeamType.Opponent, first.transform.position.x);
            // Within 0.1 seconds the box must hurt the newcomer though the first target never left
            // it.
            PlayerLoop.RunSeconds(0.1f);
            Assert.True(second.Blood < second.MaxBlood);
        }

        [Fact]
        public void EachSpellCastSortsItsOwnEffect()
        {
            EnterFight(null, new[] { "10000" });
            QuietField();
            // Adding a ParticleSystemRenderer to the loaded prefab gives the effect a sorting
            // layer to check.
            Resources.Load<GameObject>(ParticleManager.RootPath + "arrow").AddComponent<ParticleSystemRenderer>();
            StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary["10000"].effectResourcePath = "arrow";
            Character enemy = Spawn("10101", TeamType.Opponent, 1f);
            Cast("10000", enemy);
            // Renaming the first effect makes the Find below return only the second.
            GameObject.Find("arrow(Clone)").name = "first";
            PlayerLoop.RunSeconds(0.5f);

            // the same pooled box again, with a new effect
            Cast("10000", enemy);
            // The second cast reuses the pooled box and must put its new effect on the Character
            // sorting layer as well.
            Assert.Equal("Character", GameObject.Find("arrow(Clone)").GetComponent<ParticleSystemRenderer>().sortingLayerName);
        }

        [Fact]
        public void ABoxWithNoOwnerStillShowsItsEffect()
        {
            EnterFight();
            QuietField();
            DamageBoxData fire = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary["10000"];
            fire.effectResourcePath = "arrow";
            // With a null owner the effect must still spawn.
            DamageBox.CreateDamageBox(fire, (Character)null, new DamageBoxInfo { AttackId = "10000" });
            Assert.NotNull(GameObject.Find("arrow(Clone)"));
        }

        static void Cast(string spell, Character target)
        {
            // Full energy so the cast is not refused for cost; the event carries the spell id and
            // the target's position, and one frame applies it.
            FightSceneManager.Instance.CurrentEnergy = 100;
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.SKILL_RELEASE, null, new MagicSkillEventArgs(spell, target.transform.position));
            PlayerLoop.RunFrame();
        }

        static void CastFreeze(Character target)
        {
            Cast("10002", target);
        }

        [Fact]
        public void ALightningBlastsItsTargetUpThenStunsItOnceItHasLanded()
        {
            EnterFight(null, new[] { "10001" });
            QuietField();
            Character enemy = Spawn("10101", TeamType.Opponent, 1f);
            PlayerLoop.RunSeconds(0.5f);
            float groundY = enemy.transform.position.y;
            Cast("10001", enemy);
            // The lightning puts the target in BEAT_UP at once; within a second it rises more than
            // 1 unit above the ground.
            Assert.Equal(CharacterState.BEAT_UP, enemy.State);
            RunUntil(() => enemy.transform.position.y > groundY + 1, 1);
            // While in the air it carries Buff_AntiFreeze_Temp.
            Assert.True(enemy.ContainsBuff(BuffType.Buff_AntiFreeze_Temp));
            // an attack it was making ends in the air, as its animation's end ends it
            enemy.Attacks.FinishAttack();

            // On landing it is back at ground height and dizzy; it keeps its x while dizzy, then
            // walks left within half a second.
            RunUntil(() => enemy.State == CharacterState.BUFF_DIZZY, 2);
            Assert.Equal(groundY, enemy.transform.position.y);
            float x = enemy.transform.position.x;
            RunUntil(() => !enemy.ContainsBuff(BuffType.Buff_Dizzy), 1);
            Assert.Equal(x, enemy.transform.position.x);
            PlayerLoop.RunSeconds(0.5f);
            Assert.True(enemy.transform.position.x < x);
        }

        [Fact]
        public void AFreezeStopsItsTargetForItsDurationThenItWalksOn()
        {
            EnterFight(null, new[] { "10002" });
            QuietField();
            Character enemy = Spawn("10101", TeamType.Opponent, 1f);
            // One second lets the enemy start walking before the freeze.
            PlayerLoop.RunSeconds(1);
            CastFreeze(enemy);
            Assert.Equal(CharacterState.BUFF_FROZEN, enemy.State);
            Assert.True(enemy.FrezzeSprite.gameObject.activeSelf);
            float x = enemy.transform.position.x;

            // At 1.9 seconds the freeze still holds; by 2.4 the buff and its sprite are gone and
            // half a second later it has walked left, so the duration lies between 1.9 and 2.4
            // seconds.
            PlayerLoop.RunSeconds(1.9f);
            Assert.Equal(x, enemy.transform.position.x);
            Assert.True(enemy.ContainsBuff(BuffType.Buff_Freeze));

            PlayerLoop.RunSeconds(0.5f);
            Assert.False(enemy.ContainsBuff(BuffType.Buff_Freeze));
            Assert.False(enemy.FrezzeSprite.gameObject.activeSelf);
            PlayerLoop.RunSeconds(0.5f);
            Assert.True(enemy.transform.position.x < x);
        }

        [Fact]
        public void AFreezeDoesNotStackHoldsOffDeathUntilItEndsAndSparesTheImmune()
        {
            EnterFight(null, new[] { "10002" });
            QuietField();
            Character enemy = Spawn("10101", TeamType.Opponent, 1f);
            Character immune = Spawn("10101", TeamType.Opponent, 5f);
            // A BuffTrigger with Buff_AntiFreeze makes this one immune to freezing.
            immune.gameObject.AddComponent<BuffTrigger>().BuffList = new List<BuffConfig> { new BuffConfig { BuffType = BuffType.Buff_AntiFreeze } };
            PlayerLoop.RunSeconds(0.5f);

            CastFreeze(enemy);
            PlayerLoop.RunSeconds(1);
            enemy.Blood = 1;
            // The second freeze, one second in, adds no second Buff_Freeze component; its damage
            // takes the 1 blood to 0, but death waits for the freeze to end.
            CastFreeze(enemy);
            Assert.Single(enemy.gameObject.GetComponents<Buff_Freeze>());
            Assert.Equal(0, enemy.Blood);
            Assert.False(enemy.IsDead);
            // the first freeze's 2 seconds, not the second's
            PlayerLoop.RunSeconds(1.1f);
            Assert.True(enemy.IsDead);

            // The immune target takes the damage but neither the freeze buff nor the frozen state.
            CastFreeze(immune);
            Assert.True(immune.Blood < immune.MaxBlood);
            Assert.False(immune.ContainsBuff(BuffType.Buff_Freeze));
            Assert.NotEqual(CharacterState.BUFF_FROZEN, immune.State);
        }
    }
}
