// The host's character builder: the character prefabs (as the game's prefab assets hold them) and the
// CharacterTypeToPrefab table that the scenes look them up in.
using System.Collections.Generic;
using UnityEngine;
using Type = CharacterTypeToPrefab.CharacterType;

namespace Host
{
    public static class Characters
    {
        /// <summary>
        /// The prefab values of each character. pointsPrimary/Secondary/Special are the sizes (tile counts,
        /// also the damage) of the three combos MovementsGenerator asks ComboRetrieverXML for; the sizes used
        /// are 2, 3, 4 and 5, and each character's three add up to at most 10 (MAXTOUCHS), so a perfect turn
        /// is possible. Dinnamite starts unlocked; beating Moolk with a character unlocks its Unlocks
        /// (Dinnamite, Vinnie, Kassandra, XRaptor, Fightonator in turn). Moolk is the story's last boss and
        /// Bonus the bonus round's car: both are opponents only.
        /// </summary>
        static readonly List<(Type type, string description, int primary, int secondary, int special, int attack, int life, int defense, Type unlockedBy, Type unlocks)> Values =
            new List<(Type, string, int, int, int, int, int, int, Type, Type)>
            {
                (Type.Dinnamite, "Explosive brawler with an afro full of sparks", 2, 3, 4, 5, 6, 5, Type.Void, Type.Vinnie),
                (Type.Vinnie, "Street fighter who never misses a punch", 2, 3, 5, 6, 5, 5, Type.Dinnamite, Type.Kassandra),
                (Type.Kassandra, "Quick and precise, hard to hit", 2, 4, 4, 6, 4, 6, Type.Vinnie, Type.XRaptor),
                (Type.XRaptor, "A raptor from the future with sharp claws", 3, 3, 4, 7, 5, 4, Type.Kassandra, Type.Fightonator),
                (Type.Fightonator, "A fighting machine built to last", 2, 3, 5, 5, 7, 5, Type.XRaptor, Type.Void),
                (Type.Moolk, "The boss of Alta Dor", 3, 3, 4, 8, 8, 7, Type.Void, Type.Void),
                (Type.Bonus, "Berto's car", 2, 3, 4, 0, 5, 0, Type.Void, Type.Void),
            };

        /// <summary>Adds the table of every character (all types but Void) to the parent.</summary>
        public static CharacterTypeToPrefab Table(GameObject parent)
        {
            return Build.Add<CharacterTypeToPrefab>(parent, t =>
            {
                t.characters = new List<CharacterTypeToPrefab.CharsWithType>();
                foreach (var v in Values)
                {
                    t.characters.Add(new CharacterTypeToPrefab.CharsWithType { name = v.type.ToString(), type = v.type, character = Prefab(v.type) });
                }
            });
        }

        /// <summary>A character's prefab asset.</summary>
        public static GameObject Prefab(Type type)
        {
            var v = Values.Find(x => x.type == type);
            return EngineLoop.MakeAsset(() =>
            {
                GameObject go = Build.Obj(type.ToString());
                Build.Add<SpriteRenderer>(go);
                Build.Add<Animator>(go);
                Build.Add<Character>(go, c =>
                {
                    c.Type = type;
                    c.characterName = type.ToString();
                    c.characterDescription = v.description;
                    c.pointsPrimary = v.primary;
                    c.pointsSecondary = v.secondary;
                    c.pointsSpecial = v.special;
                    c.BaseAttack = v.attack;
                    c.BaseLife = v.life;
                    c.BaseDefense = v.defense;
                    c.RealLevel = 1;
                    c.UpgradedLevel = 1;
                    c.unlocked = type == Type.Dinnamite;
                    c.UnlockedBy = v.unlockedBy;
                    c.Unlocks = v.unlocks;
                    c.background = Build.Obj<UITexture>(type + "Background").gameObject;
                });
                Build.Add<SkinManager>(go, s => s.skins = new[] { Color.white, new Color(1f, 0.6f, 0.6f), new Color(0.6f, 0.7f, 1f) });
                // The match's life: five points for each base life point.
                Build.Add<PlayerFighter>(go, p => p.totalLifePoints = 5 * v.life);
                if (type == Type.Bonus)
                {
                    Build.Add<BonusCarAnimationTransitioner>(go);
                    Build.Add<BonusBertoCar>(go, car =>
                    {
                        car.damageEffect = Build.Obj("DamageEffect", go, false);
                        car.DamageSound = Sound(go, "CarDamage");
                        car.DeathSound = Sound(go, "CarDestroyed");
                    });
                }
                else
                {
                    Build.Add<AnimationTransitioner>(go);
                    // The attack clips' animation events: halfway through, the hit lands on the opponent.
                    Build.Add<AnimationAlerter>(go);
                    var hits = new[] { ("attack1", AnimationAlerter.HitType.Hit1), ("attack2", AnimationAlerter.HitType.Hit2), ("attack3", AnimationAlerter.HitType.Hit3), ("attack_combo2", AnimationAlerter.HitType.Hit2), ("attack_combo3", AnimationAlerter.HitType.Hit3) };
                    foreach (var (state, hit) in hits)
                    {
                        go.GetComponent<Animator>().events.Add(new Animator.ClipEvent { state = state, time = 0.5f, function = "AlertOpponentHitOrDeath", argument = hit });
                    }
                }
                return go;
            });
        }

        static WwiseSoundEvent Sound(GameObject parent, string eventName)
        {
            return Build.Obj<WwiseSoundEvent>(eventName, parent, s =>
            {
                s.eventType = WwiseSoundEvent.EventTypeEnum.String;
                s.launchCondition = WwiseSoundEvent.LaunchCondition.OnExternalRequest;
                s.eventName = eventName;
            });
        }
    }
}
