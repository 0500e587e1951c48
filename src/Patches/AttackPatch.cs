/*
 * Harmony patches on the game's Attack class take over melee sweeps, area attacks and projectile
 * bursts, building each HitData themselves so that an attack code from CO_WeaponUtils.AttackToCode
 * rides on the status effect name and weapon-specific damage splits apply. OnAttackTriggerPrefix
 * records the local player's weapon in CO_WeaponUtils. The three replacement prefixes return
 * false, so the game's own versions are skipped. The melee path first casts a fan of rays to
 * collect hit objects and then damages them in a second pass, while the area path uses a single
 * overlap sphere. UpdatePostfix loops the battleaxe combo, and ChangeDamageType is shared by the
 * melee and area paths.
 */
using CombatOverhaul.Utilities;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatOverhaul.Patches
{

    /// <summary>
    /// Holds only static Harmony hooks and keeps no state of its own; the one shared value it
    /// writes lives in CO_WeaponUtils.co_playerAttackWeapon.
    /// </summary>
    [HarmonyPatch(typeof(Attack))]
    class AttackPatch
    {
        //Registers the weapon used to perform the last attack in a variable that [CO_SynchronizeAttackCodes] uses to determine attack codes
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Attack.OnAttackTrigger))]
        public static void OnAttackTriggerPrefix(Attack __instance)
        {
            // Only the local player's attacks update the stored weapon; attacks by any other
            // character leave the previous value in place.
            if (__instance.m_character == Player.m_localPlayer) CO_WeaponUtils.co_playerAttackWeapon = __instance.m_weapon;
        }

        //Overwrites the function for sphere-shaped melee attacks to add per-attack stagger length/damage modifiers, and fix deflection
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Attack.DoMeleeAttack))]
        public static bool DoMeleeAttackPrefix(Attack __instance)
        {
            // Zeroes the attack's movement and rotation speed factors before any rays are cast.
            LockMovement(ref __instance);

            __instance.GetMeleeAttackDir(out var transform, out var attackDir);
            // attackDir is in world space; turning it into the character's local space lets each
            // ray's angle offset be applied relative to the character, and the loop turns the
            // result back into world space.
            var attackHitDirection = __instance.m_character.transform.InverseTransformDirection(attackDir);
            var lookRotation = Quaternion.LookRotation(attackDir, Vector3.up);
            // Both the weapon's and the attack's trigger effects play at the attack transform,
            // facing the attack direction.
            __instance.m_weapon.m_shared.m_triggerEffect.Create(transform.position, lookRotation, transform, 1f);
            __instance.m_triggerEffect.Create(transform.position, lookRotation, transform, 1f);

            // The origin is raised by m_attackHeight and shifted along the character's right by
            // m_attackOffset, so a negative offset moves it to the left.
            Vector3 attackOrigin = transform.position + Vector3.up * __instance.m_attackHeight + __instance.m_character.transform.right * __instance.m_attackOffset;

            // Rays are spread every 4 degrees across the arc, so a smaller step means more casts
            // per attack.
            float angleStep = 4f;

            // The arc is halved so it extends equally to each side. Example: m_attackAngle 90
            // gives offsets -45, -41, ... 43, which is 23 rays; 45 itself is not reached because
            // the steps land on odd values.
            float attackAngle = __instance.m_attackAngle / 2f;
            float attackRange = __instance.m_attackRange;

            // Filled by AddHitPoint in the first pass and read in the second as one entry per hit
            // object, with a summed avgPoint, a count, a firstPoint and a closestPoint.
            List<Attack.HitPoint> hitPoints = new List<Attack.HitPoint>();
            // This is a set, so each skill is raised only once per attack even when several
            // targets use it.
            HashSet<Skills.SkillType> skillsToRaise = new HashSet<Skills.SkillType>();


            // The terrain mask is used only when the attack is allowed to hit terrain.
            int attackMask = __instance.m_hitTerrain ? Attack.m_attackMaskTerrain : Attack.m_attackMask;

            for (float angleOffset = -attackAngle; angleOffset <= attackAngle; angleOffset += angleStep)
            {
                Quaternion attackRotation = Quaternion.identity;
                // Horizontal attacks yaw each ray around the vertical axis, and vertical attacks
                // pitch it around the sideways axis. Any other attack type keeps the identity
                // rotation, so every ray in the loop points the same way.
                if (__instance.m_attackType == Attack.AttackType.Horizontal)
                {
                    attackRotation = Quaternion.Euler(0, -angleOffset, 0);
                }
                else if (__instance.m_attackType == Attack.AttackType.Vertical)
                {
                    attackRotation = Quaternion.Euler(angleOffset, 0, 0);
                }
                Vector3 attackDirection = __instance.m_character.transform.TransformDirection(attackRotation * attackHitDirection);
                Debug.DrawLine(attackOrigin, attackOrigin + attackDirection * attackRange);

                // When there is a ray width, the sphere cast is shortened by that radius so the
                // sphere's front edge still ends at attackRange; a width of 0 uses plain rays.
                // Trigger colliders are ignored either way.
                RaycastHit[] raycastHits = __instance.m_attackRayWidth > 0 ?
                    Physics.SphereCastAll(attackOrigin, __instance.m_attackRayWidth, attackDirection, Mathf.Max(0f, attackRange - __instance.m_attackRayWidth), attackMask, QueryTriggerInteraction.Ignore) :
                    Physics.RaycastAll(attackOrigin, attackDirection, attackRange, attackMask, QueryTriggerInteraction.Ignore);


                // Hits are sorted nearest first, so the break below stops each ray at its closest
                // accepted hit.
                Array.Sort(raycastHits, (RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));

                foreach (var raycastHit in raycastHits)
                {
                    if (raycastHit.collider.gameObject == __instance.m_character.gameObject) continue;

                    Vector3 hitPoint = raycastHit.point;
                    // Unity reports colliders that already overlap the cast at its start with
                    // distance 0 and a zero point, so a usable point is rebuilt: a mesh collider
                    // takes the far end of the ray, and any other collider takes its point nearest
                    // the origin.
                    if (raycastHit.distance < float.Epsilon)
                    {
                        hitPoint = raycastHit.collider is MeshCollider ? attackOrigin + attackDirection * attackRange : raycastHit.collider.ClosestPoint(attackOrigin);
                    }

                    // For arcs under 180 degrees, points at or behind the origin along the main
                    // attack direction are dropped; wider arcs keep them.
                    if ((__instance.m_attackAngle < 180f) && (Vector3.Dot(hitPoint - attackOrigin, attackDir) <= 0f))
                    {
                        continue;
                    }

                    // FindHitObject maps a collider to the object that owns the hit. The result is
                    // compared against the attacker again because the check above only looked at
                    // the collider's own game object.
                    GameObject hitObject = Projectile.FindHitObject(raycastHit.collider);
                    if (hitObject == __instance.m_character.gameObject) continue;

                    Vagon vagon = hitObject.GetComponent<Vagon>();
                    // A cart the attacker is attached to is never hit.
                    if (vagon && vagon.IsAttached(__instance.m_character)) continue;

                    Character hitCharacter = hitObject.GetComponent<Character>();

                    // An object that is not a character always counts. A character counts only
                    // when the attacker is a player or its enemy, and only when the weapon is not
                    // dodgeable or the target is not dodge-invincible.
                    if (hitCharacter == null || ((__instance.m_character.IsPlayer() || BaseAI.IsEnemy(__instance.m_character, hitCharacter)) &&
                        (!__instance.m_weapon.m_shared.m_dodgeable || !hitCharacter.IsDodgeInvincible())))
                    {
                        __instance.AddHitPoint(hitPoints, hitObject, raycastHit.collider, hitPoint, raycastHit.distance);
                        // Without hit-through-walls the ray stops at its first accepted hit; with
                        // it, every object along the ray is collected.
                        if (!__instance.m_hitThroughWalls)
                        {
                            break;
                        }
                    }
                }
            }

            // hitPointCount and averagePoint cover every collected object, whether destructible or
            // not, and they drive the post-hit block and where m_spawnOnHit is placed.
            int hitPointCount = 0;
            Vector3 averagePoint = Vector3.zero;
            bool didHitTerrain = false;
            bool didHitCharacter = false;
            bool isBackstabHit = false;
            foreach (var hitPoint in hitPoints)
            {
                GameObject hitObject = hitPoint.go;

                // This is the mean of all ray points that landed on this object.
                Vector3 averagePosition = hitPoint.avgPoint / hitPoint.count;
                Vector3 hitPosition = averagePosition;
                // m_hitPointtype picks where effects and damage land; the average stays in place
                // for any value not matched here.
                switch (__instance.m_hitPointtype)
                {
                    case Attack.HitPointType.Average:
                        hitPosition = averagePosition;
                        break;
                    case Attack.HitPointType.First:
                        hitPosition = hitPoint.firstPoint;
                        break;
                    case Attack.HitPointType.Closest:
                        hitPosition = hitPoint.closestPoint;
                        break;
                }

                ++hitPointCount;
                averagePoint += averagePosition;

                __instance.m_weapon.m_shared.m_hitEffect.Create(hitPosition, Quaternion.identity);
                __instance.m_hitEffect.Create(hitPosition, Quaternion.identity);
                // Only objects with an IDestructible take damage; other hits still get hit effects
                // and may count as terrain below.
                if (hitObject.GetComponent<IDestructible>() is IDestructible destructible)
                {
                    DestructibleType destructibleType = destructible.GetDestructibleType();
                    Skills.SkillType skillType = __instance.m_weapon.m_shared.m_skillType;
                    // The special-hit skill replaces the weapon skill when the destructible's type
                    // flags overlap m_specialHitType.
                    if (__instance.m_specialHitSkill != Skills.SkillType.None && (destructibleType & __instance.m_specialHitType) != 0)
                    {
                        skillType = __instance.m_specialHitSkill;
                    }

                    float skillFactor = __instance.m_character.GetRandomSkillFactor(skillType);

                    // Example: with 3 targets the factor is divided by 2.25, so 1.0 becomes about
                    // 0.44; with 2 targets it is divided by 1.5. The push force below is scaled by
                    // this reduced factor as well.
                    if (__instance.m_lowerDamagePerHit && hitPoints.Count > 1)
                    {
                        skillFactor /= hitPoints.Count * 0.75f;
                    }

                    HitData hitData = new HitData();
                    hitData.m_toolTier = __instance.m_weapon.m_shared.m_toolTier;
                    hitData.m_statusEffect = __instance.m_weapon.m_shared.m_attackStatusEffect ? __instance.m_weapon.m_shared.m_attackStatusEffect.name : "";
                    // The attack code is appended after any status effect name; CharacterPatch
                    // reads it back from the hit through CO_WeaponUtils.GetAttackCode.
                    hitData.m_statusEffect += CO_WeaponUtils.AttackToCode(__instance);
                    hitData.m_pushForce = __instance.m_weapon.m_shared.m_attackForce * skillFactor * __instance.m_forceMultiplier;
                    // This path passes false as the last argument, where FireProjectileBurst
                    // passes true.
                    hitData.m_backstabBonus = CO_WeaponUtils.CalculateBackstabBonus(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor(Skills.SkillType.Sneak), false);
                    hitData.m_staggerMultiplier = __instance.m_staggerMultiplier;
                    hitData.m_dodgeable = __instance.m_weapon.m_shared.m_dodgeable;
                    hitData.m_blockable = __instance.m_weapon.m_shared.m_blockable;
                    hitData.m_skill = skillType;
                    hitData.m_damage = __instance.m_weapon.GetDamage();
                    // The damage type split is applied to the weapon's base damage, before the
                    // multipliers below scale every type alike.
                    ChangeDamageType(ref hitData, __instance.GetWeapon(), __instance.m_attackAnimation);
                    hitData.m_point = hitPosition;
                    hitData.m_dir = (hitPosition - attackOrigin).normalized;
                    hitData.m_hitCollider = hitPoint.collider;
                    hitData.SetAttacker(__instance.m_character);
                    // Three scalings are applied in turn: the attack's damage multiplier, the
                    // rolled skill factor, and the level damage factor.
                    hitData.m_damage.Modify(__instance.m_damageMultiplier);
                    hitData.m_damage.Modify(skillFactor);
                    hitData.m_damage.Modify(__instance.GetLevelDamageFactor());

                    // The final hit of a chain gets double damage and 20% more push. Example: with
                    // 3 chain levels, this applies when m_currentAttackCainLevel is 2.
                    if (__instance.m_attackChainLevels > 1 && __instance.m_currentAttackCainLevel == (__instance.m_attackChainLevels - 1))
                    {
                        hitData.m_damage.Modify(2f);
                        hitData.m_pushForce *= 1.2f;
                    }

                    // Status effects on the attacker adjust the hit data last, so they see every
                    // multiplier already applied.
                    __instance.m_character.GetSEMan().ModifyAttack(skillType, ref hitData);
                    if (destructible is Character)
                    {
                        didHitCharacter = true;
                        Character character = destructible as Character;
                        // This flag only feeds the Sneak XP below and leaves the damage unchanged.
                        // It needs a player attacker, a backstab bonus above 1, an unalerted AI
                        // target, and an m_backstabTime more than 300 seconds old.
                        if (character && __instance.m_character.IsPlayer() && hitData.m_backstabBonus > 1f && character.m_baseAI != null && !character.m_baseAI.IsAlerted() && Time.time - character.m_backstabTime > 300f)
                        {
                            isBackstabHit = true;
                        }
                    }
                    destructible.Damage(hitData);

                    //Disables chaining attacks if it hit
                    if ((__instance.m_resetChainIfHit & destructibleType) != 0)
                    {
                        // m_resetChainIfHit is a set of destructible type flags; any overlap sends
                        // the next attack back to the first chain level.
                        __instance.m_nextAttackChainLevel = 0;
                    }

                    skillsToRaise.Add(skillType);

                    // Without multi-hit, the loop over hit objects ends after the first
                    // destructible takes damage, so later entries get no effects, damage or count.
                    if (!__instance.m_multiHit)
                    {
                        break;
                    }
                }

                // Terrain effects and m_spawnOnHitTerrain fire only once per attack, at the first
                // heightmap hit; without multi-hit, a terrain hit also ends the loop.
                if (hitObject.GetComponent<Heightmap>() != null && !didHitTerrain)
                {
                    didHitTerrain = true;
                    __instance.m_weapon.m_shared.m_hitTerrainEffect.Create(averagePosition, lookRotation);
                    __instance.m_hitTerrainEffect.Create(averagePosition, lookRotation);

                    if (__instance.m_weapon.m_shared.m_spawnOnHitTerrain)
                    {
                        __instance.SpawnOnHitTerrain(averagePosition, __instance.m_weapon.m_shared.m_spawnOnHitTerrain);
                    }

                    if (!__instance.m_multiHit)
                    {
                        break;
                    }
                }
            }

            // Post-hit work runs only when at least one object was collected, and terrain alone is
            // enough.
            if (hitPointCount > 0)
            {
                averagePoint /= hitPointCount;
                // Only players lose durability, by the weapon's m_useDurabilityDrain per attack
                // that hit something.
                if (__instance.m_weapon.m_shared.m_useDurability && __instance.m_character.IsPlayer())
                {
                    __instance.m_weapon.m_durability -= __instance.m_weapon.m_shared.m_useDurabilityDrain;
                }
                __instance.m_character.AddNoise(__instance.m_attackHitNoise);

                // Briefly freezes the attacker's animation on contact.
                __instance.m_animEvent.FreezeFrame(0.15f);

                // The on-hit object is spawned at the average hit position and, if it has an
                // IProjectile, set up with zero velocity and the attacker's weapon.
                if (__instance.m_weapon.m_shared.m_spawnOnHit)
                {
                    UnityEngine.Object.Instantiate<GameObject>(__instance.m_weapon.m_shared.m_spawnOnHit, averagePoint, lookRotation).GetComponent<IProjectile>()?.Setup(__instance.m_character, Vector3.zero, __instance.m_attackHitNoise, null, __instance.m_weapon);
                }

                foreach (var skill in skillsToRaise)
                {
                    // Each skill is raised by 1.5 when any character was hit, and by 1 otherwise.
                    __instance.m_character.RaiseSkill(skill, didHitCharacter ? 1.5f : 1f);
                }

                if (isBackstabHit)
                {
                    float skillMultiplier = 1f;
                    // Example: with a backstab bonus of 3 and an XP modifier of 1, Sneak is raised
                    // by 3 for the projectile attack types and by 9 for all others.
                    if (__instance.m_attackType == Attack.AttackType.Projectile || __instance.m_attackType == Attack.AttackType.TriggerProjectile)
                    {
                        skillMultiplier = __instance.GetWeapon().m_shared.m_backstabBonus;
                    }
                    else
                    {
                        skillMultiplier = __instance.GetWeapon().m_shared.m_backstabBonus * 3f;
                    }

                    __instance.m_character.RaiseSkill(Skills.SkillType.Sneak, skillMultiplier * ConfigSettings.SneakAttackXPModifier.Value);
                }
            }

            // Spawned whether or not anything was hit, at the attack origin, with the character's
            // forward passed to Setup.
            if (__instance.m_spawnOnTrigger)
            {
                UnityEngine.Object.Instantiate<GameObject>(__instance.m_spawnOnTrigger, attackOrigin, Quaternion.identity).GetComponent<IProjectile>()?.Setup(__instance.m_character, __instance.m_character.transform.forward, -1f, null, __instance.m_weapon);
            }

            // Returning false makes Harmony skip the game's own DoMeleeAttack.
            return false;
        }

        /// <summary>
        /// Replaces the game's area attack. A single overlap sphere of radius m_attackRayWidth,
        /// centred m_attackRange ahead of the attack origin, damages each object found in it once.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Attack.DoAreaAttack))]
        public static bool DoAreaAttack(Attack __instance)
        {
            Transform transform = __instance.m_character.transform;
            Transform attackOrigin = __instance.GetAttackOrigin();
            // The trigger point uses the character's facing for forward and right, but starts from
            // the attack origin's position.
            Vector3 triggerPoint = attackOrigin.position + Vector3.up * __instance.m_attackHeight + transform.forward * __instance.m_attackRange + transform.right * __instance.m_attackOffset;

            __instance.m_weapon.m_shared.m_triggerEffect.Create(triggerPoint, transform.rotation, attackOrigin);
            __instance.m_triggerEffect.Create(triggerPoint, transform.rotation, attackOrigin);


            // This is the flattened, normalized facing from the character to the trigger point,
            // used below to keep push directions from pointing back toward the attacker.
            Vector3 lookDirection = triggerPoint - transform.position;
            lookDirection.y = 0;
            lookDirection.Normalize();


            int hitCount = 0;
            Vector3 averageHitPosition = Vector3.zero;
            bool didHitDestructible = false;
            bool didHitCharacter = false;
            bool isBackstabHit = false;
            // The skill factor is rolled once, so every target of this area attack shares it,
            // unlike the melee path, which rolls it per target.
            var skillFactor = __instance.m_character.GetRandomSkillFactor(__instance.m_weapon.m_shared.m_skillType);

            int attackMask = __instance.m_hitTerrain ? Attack.m_attackMaskTerrain : Attack.m_attackMask;

            Collider[] hitColliders = Physics.OverlapSphere(triggerPoint, __instance.m_attackRayWidth, attackMask);
            // Several colliders can map to the same hit object; this set makes each object count
            // and take damage only once.
            HashSet<GameObject> foundObjects = new HashSet<GameObject>();

            foreach (Collider hitCollider in hitColliders)
            {
                if (hitCollider.gameObject == __instance.m_character.gameObject) continue;

                GameObject hitObject = Projectile.FindHitObject(hitCollider);
                if (hitObject == __instance.m_character.gameObject || foundObjects.Contains(hitObject)) continue;

                foundObjects.Add(hitObject);

                // Mesh colliders use the closest point on their bounding box instead of
                // ClosestPoint.
                Vector3 hitPosition = (hitCollider is MeshCollider ? hitCollider.ClosestPointOnBounds(triggerPoint) : hitCollider.ClosestPoint(triggerPoint));

                if (hitObject.GetComponent<IDestructible>() is IDestructible destructible)
                {
                    Vector3 hitDirection = hitPosition - triggerPoint;
                    hitDirection.y = 0;

                    float dot = Vector3.Dot(lookDirection, hitDirection);
                    // A backward component is removed rather than flipped. Example: look (0,0,1)
                    // and offset (1,0,-2) give a dot of -2, and adding (0,0,2) leaves (1,0,0), a
                    // purely sideways push. An offset exactly behind the point reduces to zero,
                    // and Unity's Normalize leaves a zero vector at zero.
                    if (dot < 0)
                    {
                        hitDirection += lookDirection * (-dot);
                    }
                    hitDirection.Normalize();


                    HitData hitData = new HitData();
                    hitData.m_toolTier = __instance.m_weapon.m_shared.m_toolTier;
                    hitData.m_statusEffect = __instance.m_weapon.m_shared.m_attackStatusEffect ? __instance.m_weapon.m_shared.m_attackStatusEffect.name : "";
                    hitData.m_statusEffect += CO_WeaponUtils.AttackToCode(__instance);
                    hitData.m_pushForce = __instance.m_weapon.m_shared.m_attackForce * skillFactor * __instance.m_forceMultiplier;
                    hitData.m_backstabBonus = CO_WeaponUtils.CalculateBackstabBonus(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor(Skills.SkillType.Sneak), false);
                    hitData.m_staggerMultiplier = __instance.m_staggerMultiplier;
                    hitData.m_dodgeable = __instance.m_weapon.m_shared.m_dodgeable;
                    hitData.m_blockable = __instance.m_weapon.m_shared.m_blockable;
                    hitData.m_skill = __instance.m_weapon.m_shared.m_skillType;
                    // Weapon damage is added into an empty DamageTypes here, while the melee path
                    // assigns it directly.
                    hitData.m_damage.Add(__instance.m_weapon.GetDamage(), 1);
                    ChangeDamageType(ref hitData, __instance.GetWeapon(), __instance.m_attackAnimation);
                    hitData.m_point = hitPosition;
                    hitData.m_dir = hitDirection;
                    hitData.m_hitCollider = hitCollider;
                    hitData.SetAttacker(__instance.m_character);
                    hitData.m_damage.Modify(__instance.m_damageMultiplier);
                    hitData.m_damage.Modify(skillFactor);
                    hitData.m_damage.Modify(__instance.GetLevelDamageFactor());

                    // Here the final-chain damage uses m_lastChainDamageMultiplier and applies
                    // only when it is above 1, while the melee path always doubles.
                    if (__instance.m_attackChainLevels > 1 && __instance.m_currentAttackCainLevel == (__instance.m_attackChainLevels - 1) && __instance.m_lastChainDamageMultiplier > 1f)
                    {
                        hitData.m_damage.Modify(__instance.m_lastChainDamageMultiplier);
                        hitData.m_pushForce *= 1.2f;
                    }

                    __instance.m_character.GetSEMan().ModifyAttack(__instance.m_weapon.m_shared.m_skillType, ref hitData);

                    // A character is skipped entirely when it is not an enemy of a non-player
                    // attacker, or when it dodges a dodgeable hit. A skipped character takes no
                    // damage and is left out of hitCount and the average position.
                    if (destructible is Character chara)
                    {
                        if (!__instance.m_character.IsPlayer() && !BaseAI.IsEnemy(__instance.m_character, chara)) continue;
                        if (hitData.m_dodgeable && chara.IsDodgeInvincible()) continue;

                        didHitCharacter = true;
                        if (__instance.m_character.IsPlayer() && hitData.m_backstabBonus > 1f && (chara.m_baseAI != null && !chara.m_baseAI.IsAlerted() && Time.time - chara.m_backstabTime > 300f))
                        {
                            isBackstabHit = true;
                        }
                    }
                    destructible.Damage(hitData);
                    didHitDestructible = true;
                }

                // Also reached for objects that are not destructible, so terrain and other
                // colliders count toward hits and the effect position.
                hitCount++;
                averageHitPosition += hitPosition;
            }

            if (hitCount > 0)
            {
                // Hit effects play only once, at the average of all counted positions, rather than
                // once per target.
                averageHitPosition /= hitCount;
                __instance.m_weapon.m_shared.m_hitEffect.Create(averageHitPosition, Quaternion.identity);
                __instance.m_hitEffect.Create(averageHitPosition, Quaternion.identity);

                if (__instance.m_weapon.m_shared.m_useDurability && __instance.m_character.IsPlayer())
                {
                    // Durability drops by exactly one per attack that hit anything, not by
                    // m_useDurabilityDrain as on the melee path.
                    __instance.m_weapon.m_durability--;
                }

                __instance.m_character.AddNoise(__instance.m_attackHitNoise);

                if (didHitDestructible)
                {
                    // A skill is raised only when something destructible was damaged, not for
                    // terrain or other hits alone.
                    __instance.m_character.RaiseSkill(__instance.m_weapon.m_shared.m_skillType, didHitCharacter ? 1.5f : 1f);
                }

                if (isBackstabHit)
                {
                    float skillMultiplier = 1f;
                    if (__instance.m_attackType == Attack.AttackType.Projectile || __instance.m_attackType == Attack.AttackType.TriggerProjectile)
                    {
                        skillMultiplier = __instance.GetWeapon().m_shared.m_backstabBonus;
                    }
                    else
                    {
                        skillMultiplier = __instance.GetWeapon().m_shared.m_backstabBonus * 3f;
                    }

                    __instance.m_character.RaiseSkill(Skills.SkillType.Sneak, skillMultiplier * ConfigSettings.SneakAttackXPModifier.Value);
                }

            }

            if (__instance.m_spawnOnTrigger)
            {
                // Spawned whether or not anything was hit; on this path Setup receives no weapon.
                UnityEngine.Object.Instantiate<GameObject>(__instance.m_spawnOnTrigger, triggerPoint, Quaternion.identity).GetComponent<IProjectile>()?.Setup(__instance.m_character, __instance.m_character.transform.forward, -1f, null, null);
            }

            // Returning false skips the game's own DoAreaAttack.
            return false;
        }

        //Overwrites bow attack function to apply per-attack stagger length/damage modifiers
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Attack.FireProjectileBurst))]
        public static bool FireProjectileBurst(Attack __instance)
        {
            // Local copies of the attack's projectile settings. Ammo that has its own projectile
            // prefab replaces the prefab and adds its values to these copies.
            ItemDrop.ItemData ammoItem = __instance.m_ammoItem;
            GameObject prefab = __instance.m_attackProjectile;
            float vel = __instance.m_projectileVel;
            float velMin = __instance.m_projectileVelMin;
            float accuracy = __instance.m_projectileAccuracy;
            float accuracyMin = __instance.m_projectileAccuracyMin;
            float noise = __instance.m_attackHitNoise;
            if (ammoItem != null && ammoItem.m_shared.m_attack.m_attackProjectile)
            {
                prefab = ammoItem.m_shared.m_attack.m_attackProjectile;
                vel += ammoItem.m_shared.m_attack.m_projectileVel;
                velMin += ammoItem.m_shared.m_attack.m_projectileVelMin;
                accuracy += ammoItem.m_shared.m_attack.m_projectileAccuracy;
                accuracyMin += ammoItem.m_shared.m_attack.m_projectileAccuracyMin;
                noise += ammoItem.m_shared.m_attack.m_attackHitNoise;
            }
            float skillFactor = __instance.m_character.GetRandomSkillFactor(__instance.m_weapon.m_shared.m_skillType);
            // For weapons that are drawn, the draw percentage blends spread and velocity from
            // their Min values toward their full values and scales the skill factor. Example: a
            // 0.25 draw takes its square root, 0.5, for spread, so spread lands halfway between
            // accuracyMin and accuracy. Velocity moves a quarter of the way up from velMin, and
            // the skill factor is multiplied by 0.25.
            if (__instance.m_weapon.m_shared.m_holdDurationMin > 0)
            {
                accuracy = Mathf.Lerp(accuracyMin, accuracy, Mathf.Pow(__instance.m_attackDrawPercentage, 0.5f));
                skillFactor *= __instance.m_attackDrawPercentage;
                vel = Mathf.Lerp(velMin, vel, __instance.m_attackDrawPercentage);
            }
            Vector3 position;
            Vector3 aimDirection;
            __instance.GetProjectileSpawnPoint(out position, out aimDirection);
            Transform transform = __instance.m_character.transform;
            // Character facing replaces the spawn point's aim with the character's forward,
            // optionally keeping the aim's vertical part before it is turned to world space.
            if (__instance.m_useCharacterFacing)
            {
                Vector3 direction = Vector3.forward;
                if (__instance.m_useCharacterFacingYAim)
                {
                    direction.y = aimDirection.y;
                }
                aimDirection = transform.TransformDirection(direction);
            }
            // Pitches the aim by m_launchAngle degrees around the horizontal axis at right angles
            // to it.
            if (__instance.m_launchAngle != 0f)
            {
                Vector3 axis = Vector3.Cross(Vector3.up, aimDirection);
                aimDirection = Quaternion.AngleAxis(__instance.m_launchAngle, axis) * aimDirection;
            }
            for (int i = 0; i < __instance.m_projectiles; i++)
            {
                // With m_destroyPreviousProjectile, the projectile stored at the end of the
                // previous iteration or burst is destroyed, so only one per weapon remains.
                if (__instance.m_destroyPreviousProjectile && __instance.m_weapon.m_lastProjectile)
                {
                    ZNetScene.instance.Destroy(__instance.m_weapon.m_lastProjectile);
                    __instance.m_weapon.m_lastProjectile = null;
                }
                Vector3 projectileDirection = aimDirection;
                // Spread is made of two independent random rotations of up to accuracy degrees
                // each: first around the sideways axis, then around world up.
                Vector3 spreadAxis = Vector3.Cross(projectileDirection, Vector3.up);
                Quaternion horizontalSpread = Quaternion.AngleAxis(UnityEngine.Random.Range(-accuracy, accuracy), Vector3.up);
                projectileDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(-accuracy, accuracy), spreadAxis) * projectileDirection;
                projectileDirection = horizontalSpread * projectileDirection;
                GameObject projectile = UnityEngine.Object.Instantiate<GameObject>(prefab, position, Quaternion.LookRotation(projectileDirection));
                HitData hitData = new HitData();
                hitData.m_toolTier = __instance.m_weapon.m_shared.m_toolTier;
                // Push force starts without the skill factor; the ammo's force is added below, and
                // the sum is then scaled by skillFactor.
                hitData.m_pushForce = __instance.m_weapon.m_shared.m_attackForce * __instance.m_forceMultiplier;
                hitData.m_backstabBonus = CO_WeaponUtils.CalculateBackstabBonus(__instance.m_weapon.m_shared.m_backstabBonus, __instance.m_character.GetSkillFactor(Skills.SkillType.Sneak), true);
                hitData.m_staggerMultiplier = __instance.m_staggerMultiplier;
                // Weapon damage comes first and ammo damage is added after. This path applies
                // neither ChangeDamageType nor a chain bonus.
                hitData.m_damage.Add(__instance.m_weapon.GetDamage(), 1);
                hitData.m_statusEffect = __instance.m_weapon.m_shared.m_attackStatusEffect ? __instance.m_weapon.m_shared.m_attackStatusEffect.name : "";
                hitData.m_statusEffect += CO_WeaponUtils.AttackToCode(__instance);
                hitData.m_blockable = __instance.m_weapon.m_shared.m_blockable;
                hitData.m_dodgeable = __instance.m_weapon.m_shared.m_dodgeable;
                hitData.m_skill = __instance.m_weapon.m_shared.m_skillType;
                hitData.SetAttacker(__instance.m_character);
                if (ammoItem != null)
                {
                    hitData.m_damage.Add(ammoItem.GetDamage(), 1);
                    hitData.m_pushForce += ammoItem.m_shared.m_attackForce;
                    if (ammoItem.m_shared.m_attackStatusEffect != null)
                    {
                        // An ammo status effect replaces the weapon's name; the attack code is kept.
                        hitData.m_statusEffect = ammoItem.m_shared.m_attackStatusEffect.name + CO_WeaponUtils.AttackToCode(__instance);
                    }
                    // Ammo can only clear the blockable and dodgeable flags, never set them.
                    if (!ammoItem.m_shared.m_blockable)
                    {
                        hitData.m_blockable = false;
                    }
                    if (!ammoItem.m_shared.m_dodgeable)
                    {
                        hitData.m_dodgeable = false;
                    }
                }
                hitData.m_pushForce *= skillFactor;
                hitData.m_damage.Modify(__instance.m_damageMultiplier);
                hitData.m_damage.Modify(skillFactor);
                hitData.m_damage.Modify(__instance.GetLevelDamageFactor());
                __instance.m_character.GetSEMan().ModifyAttack(__instance.m_weapon.m_shared.m_skillType, ref hitData);
                // Launch velocity is the spread direction times the draw-blended vel.
                projectile.GetComponent<IProjectile>()?.Setup(__instance.m_character, projectileDirection * vel, noise, hitData, __instance.m_weapon);
                // Stored so that a later shot with m_destroyPreviousProjectile can remove this
                // projectile.
                __instance.m_weapon.m_lastProjectile = projectile;
            }

            return false;
        }

        /// <summary>
        /// Runs after every Attack.Update. When battleaxe chaining is enabled and the current level
        /// has reached the last one, the next chain level is set to 1. Example: with 3 levels and
        /// current level 2, 3 &gt;= 3 holds, so the next level is 1.
        /// </summary>
        [HarmonyPostfix]
        [HarmonyPatch(nameof(Attack.Update))]
        public static void UpdatePostfix(Attack __instance)
        {
            if (!ConfigSettings.EnableBattleaxesAttackChaining.Value) return;

            if (CO_WeaponUtils.IsBattleaxe(__instance.m_weapon) && __instance.m_currentAttackCainLevel + 1 >= __instance.m_attackChainLevels)
            {
                __instance.m_nextAttackChainLevel = 1;
            }
        }

        /// <summary>
        /// Zeroes both speed factors on the attack; it is called only at the start of the melee
        /// path.
        /// </summary>
        static void LockMovement(ref Attack __instance)
        {
            __instance.m_speedFactor = 0f;
            __instance.m_speedFactorRotation = 0f;
        }


        /// <summary>
        /// When CO_WeaponUtils has factors for this weapon and animation, the physical damage is
        /// pooled and split again. Example: slash 40 and blunt 10 with factors blunt 0.5, slash 0.5
        /// and pierce 0 give a pool of 50, then blunt 25, slash 25 and pierce 0. When it has none,
        /// the hit is left untouched.
        /// </summary>
        static void ChangeDamageType(ref HitData hit, ItemDrop.ItemData weapon, string attackAnimation)
        {
            if (CO_WeaponUtils.GetDamageTypes(weapon, attackAnimation, out HitData.DamageTypes damageTypes))
            {
                // Only blunt, slash and pierce are pooled; every other type is just multiplied by
                // its own factor.
                float physicalDamage = hit.m_damage.m_blunt + hit.m_damage.m_slash + hit.m_damage.m_pierce;
                hit.m_damage.m_blunt = physicalDamage;
                hit.m_damage.m_slash = physicalDamage;
                hit.m_damage.m_pierce = physicalDamage;

                hit.m_damage.m_blunt *= damageTypes.m_blunt;
                hit.m_damage.m_slash *= damageTypes.m_slash;
                hit.m_damage.m_pierce *= damageTypes.m_pierce;
                hit.m_damage.m_chop *= damageTypes.m_chop;
                hit.m_damage.m_pickaxe *= damageTypes.m_pickaxe;
                hit.m_damage.m_fire *= damageTypes.m_fire;
                hit.m_damage.m_frost *= damageTypes.m_frost;
                hit.m_damage.m_lightning *= damageTypes.m_lightning;
                hit.m_damage.m_poison *= damageTypes.m_poison;
                hit.m_damage.m_spirit *= damageTypes.m_spirit;
            }
        }
    }
}
