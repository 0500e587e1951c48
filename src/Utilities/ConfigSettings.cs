/*
 * Defines the combat mod's tunable settings as static BepInEx config entries and registers them
 * against one config file. Bind must run once, with the plugin's ConfigFile, before any property
 * is read, because every property is a reference that stays null until Bind assigns it. Each Bind
 * call loads the saved value for its section and key, or creates the entry with the given default
 * when the file has none. An AcceptableValueRange limits accepted values to its bounds. Other code
 * reads the current setting through each entry's Value rather than caching it.
 */
using BepInEx.Configuration;

namespace CombatOverhaul.Utilities
{
    /// <summary>
    /// Static holder, so settings are reachable without an instance. The private setters mean only
    /// this class can replace an entry object. The value inside each entry can still change through
    /// ConfigEntry.Value.
    /// </summary>
    public static class ConfigSettings
    {
        /// <summary>
        /// Defaults to true. This is the only General switch besides camera rotation and the armour
        /// formula that is enabled out of the box.
        /// </summary>
        public static ConfigEntry<bool> EnableNegativeStamina { get; private set; }
        /// <summary>
        /// Float floor bound in General with default -50 and range -100 to 0, so it can only hold
        /// zero or a negative amount. A saved -150 is clamped to -100.
        /// </summary>
        public static ConfigEntry<float> MinimumStamina { get; private set; }
        public static ConfigEntry<bool> EnableCameraCharacterRotation { get; private set; }
        /// <summary>
        /// Bound under the key "FlankingAngle" in the General section. KnivesFlankingAngle uses the
        /// same key in the Knives section, and the section keeps the two apart.
        /// </summary>
        public static ConfigEntry<float> DefaultFlankingAngle { get; private set; }
        /// <summary>
        /// Bool with no value range. BepInEx still stores it under General like the other switches.
        /// </summary>
        public static ConfigEntry<bool> EnableNewArmourFormula { get; private set; }
        /// <summary>
        /// Default false. The per-weapon FlankingBonus entries below are bound and loaded whether
        /// this switch is on or off.
        /// </summary>
        public static ConfigEntry<bool> EnableCustomFlankingBonus { get; private set; }
        /// <summary>
        /// Default false. The per-weapon CriticalBonus entries are bound regardless of this switch.
        /// </summary>
        public static ConfigEntry<bool> EnableCustomCriticalBonus { get; private set; }


        /// <summary>
        /// Seconds, limited to 3–5 with default 4, so the vanilla 3 is the shortest allowed value.
        /// </summary>
        public static ConfigEntry<float> StaggerResetTimer { get; private set; }
        /// <summary>
        /// Multiplier limited to 1–1.4. A value of 1 matches the vanilla figure in its description.
        /// </summary>
        public static ConfigEntry<float> CounterDamageBonus { get; private set; }

        /// <summary>
        /// Bow settings, all stored in the "Bows" section. Their keys, such as "CriticalBonus",
        /// repeat in every weapon section and are told apart only by section.
        /// </summary>
        public static ConfigEntry<float> BowsMovementSpeedModifier { get; private set; }
        /// <summary>
        /// Bound under the key "DrawSpeedSkillFactorMutliplier". The key string, not this property
        /// name, is what matches existing config files, so editing it would leave saved values
        /// unread and recreate the default.
        /// </summary>
        public static ConfigEntry<float> DrawSpeedSkillFactorMultiplier { get; private set; }
        public static ConfigEntry<float> BaseDrawSpeed { get; private set; }
        public static ConfigEntry<float> BowsCriticalBonus { get; private set; }
        public static ConfigEntry<float> BowsStaggerBonus { get; private set; }

        /// <summary>
        /// Sword settings in the "Swords" section. This is the only weapon group with a separate
        /// special-attack damage entry.
        /// </summary>
        public static ConfigEntry<float> SwordsAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> SwordsSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> SwordsCriticalBonus { get; private set; }
        public static ConfigEntry<float> SwordsFlankingBonus { get; private set; }
        public static ConfigEntry<float> SwordsStaggerBonus { get; private set; }
        public static ConfigEntry<float> SwordsSpecialStaggerBonus { get; private set; }
        public static ConfigEntry<float> SwordsSpecialDamage { get; private set; }

        /// <summary>
        /// Knife settings. This is the only weapon group with its own flanking angle, which is
        /// stored next to General's default angle under the same key name.
        /// </summary>
        public static ConfigEntry<float> KnivesAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> KnivesSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> KnivesCriticalBonus { get; private set; }
        public static ConfigEntry<float> KnivesFlankingBonus { get; private set; }
        public static ConfigEntry<float> KnivesFlankingAngle { get; private set; }
        public static ConfigEntry<float> KnivesStaggerBonus { get; private set; }
        public static ConfigEntry<float> KnivesSpecialStaggerBonus { get; private set; }

        /// <summary>
        /// Club settings in the "Clubs" section. The special stagger entry has a wider range than
        /// the regular one.
        /// </summary>
        public static ConfigEntry<float> ClubsAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> ClubsSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> ClubsCriticalBonus { get; private set; }
        public static ConfigEntry<float> ClubsFlankingBonus { get; private set; }
        public static ConfigEntry<float> ClubsStaggerBonus { get; private set; }
        public static ConfigEntry<float> ClubsSpecialStaggerBonus { get; private set; }

        /// <summary>
        /// Sledgehammer settings. Bind registers only three entries in this section, with no
        /// flanking bonus or special rotation entry.
        /// </summary>
        public static ConfigEntry<float> SledgehammersAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> SledgehammersCriticalBonus { get; private set; }
        /// <summary>
        /// Uses a "Sledges" prefix unlike its neighbours, but it is stored in the same
        /// "Sledgehammers" section under "StaggerBonus".
        /// </summary>
        public static ConfigEntry<float> SledgesStaggerBonus { get; private set; }

        /// <summary>
        /// Polearm settings in the "Polearms" section.
        /// </summary>
        public static ConfigEntry<float> PolearmsAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> PolearmsSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> PolearmsCriticalBonus { get; private set; }
        public static ConfigEntry<float> PolearmsFlankingBonus { get; private set; }
        public static ConfigEntry<float> PolearmsStaggerBonus { get; private set; }
        public static ConfigEntry<float> PolearmsSpecialStaggerBonus { get; private set; }

        /// <summary>
        /// Spear settings. The special rotation entry here allows values up to 10.
        /// </summary>
        public static ConfigEntry<float> SpearsAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> SpearsSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> SpearsCriticalBonus { get; private set; }
        public static ConfigEntry<float> SpearsFlankingBonus { get; private set; }
        public static ConfigEntry<float> SpearsStaggerBonus { get; private set; }
        public static ConfigEntry<float> SpearsSpecialStaggerBonus { get; private set; }

        /// <summary>
        /// Shield and blocking settings, all stored in the "Shields" section. Bind registers them
        /// in a different order from these declarations, which has no effect because each entry is
        /// keyed by section and name.
        /// </summary>
        public static ConfigEntry<float> ParryTimeWindow { get; private set; }
        public static ConfigEntry<float> BlockingStaminaRegenModifier { get; private set; }
        public static ConfigEntry<bool> EnableRemoteParry { get; private set; }
        public static ConfigEntry<float> ShieldProtectionArc { get; private set; }
        public static ConfigEntry<float> TowerShieldProtectionArc { get; private set; }

        /// <summary>
        /// Axe settings in the "Axes" section. There is no special-attack entry for axes.
        /// </summary>
        public static ConfigEntry<float> AxesAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> AxesCriticalBonus { get; private set; }
        public static ConfigEntry<float> AxesFlankingBonus { get; private set; }
        public static ConfigEntry<float> AxesStaggerBonus { get; private set; }

        /// <summary>
        /// Battleaxe settings. This is the only weapon group besides bows with a movement entry,
        /// and it has a chaining switch.
        /// </summary>
        public static ConfigEntry<bool> EnableBattleaxesAttackChaining { get; private set; }
        public static ConfigEntry<float> BattleaxesMovementSpeedModifier { get; private set; }
        public static ConfigEntry<float> BattleaxesAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> BattleaxesSpecialAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> BattleaxesCriticalBonus { get; private set; }
        public static ConfigEntry<float> BattleaxesFlankingBonus { get; private set; }
        public static ConfigEntry<float> BattleaxesStaggerBonus { get; private set; }
        public static ConfigEntry<float> BattleaxesSpecialStaggerBonus { get; private set; }

        /// <summary>
        /// Pickaxe settings in the "Pickaxes" section.
        /// </summary>
        public static ConfigEntry<float> PickaxesAttackRotationModifier { get; private set; }
        public static ConfigEntry<float> PickaxesCriticalBonus { get; private set; }
        public static ConfigEntry<float> PickaxesFlankingBonus { get; private set; }
        public static ConfigEntry<float> PickaxesStaggerBonus { get; private set; }

        /// <summary>
        /// Sneak attack settings in the "Sneak" section: one switch and three multipliers.
        /// </summary>
        public static ConfigEntry<bool> EnableSneakAttackScaling { get; private set; }
        public static ConfigEntry<float> MeleeSneakAttackModifier { get; private set; }
        public static ConfigEntry<float> RangedSneakAttackModifier { get; private set; }
        public static ConfigEntry<float> SneakAttackXPModifier { get; private set; }

        /// <summary>
        /// Assigns every property above by calling config.Bind once per setting, so after it
        /// returns no property is null. Each call passes a section, a key, a default and a
        /// ConfigDescription whose text BepInEx writes as comment lines in the file. The
        /// description may also carry an AcceptableValueRange. Binding the same section and key
        /// again on the same ConfigFile returns the existing entry.
        /// </summary>
        public static void Bind(ConfigFile config)
        {
            // Bool entries carry no AcceptableValueRange, so only true or false is stored. The
            // "\n" breaks in the description become separate comment lines in the file.
            EnableNegativeStamina = config.Bind<bool>("General", "EnableNegativeStamina", true, new ConfigDescription("Enable negative stamina values - this option is here mostly for compatibillity reasons\n" +
                $"Vanilla: false\nRecommended: true"));

            // The generic type is inferred from the float default -50f here. Other lines spell out
            // Bind<float>, and both forms produce the same entry type.
            MinimumStamina = config.Bind("General", "MinimumStamina", -50f, new ConfigDescription("Cap on player's negative stamina\nVanilla: 0\nRecommended: -50", new AcceptableValueRange<float>(-100f, 0f)));

            EnableCameraCharacterRotation = config.Bind<bool>("General", "EnableCameraCharacterRotation", true, new ConfigDescription("Enable the feature allowing for rotating the character with camera while wielding a weapon\n" +
                $"Vanilla: false\nRecommended: true"));

            // The arc table in the description follows value = cos(arc / 2). For example, 0.5 =
            // cos 60° gives 120°, 0.707 = cos 45° gives 90°, and 0 = cos 90° gives 180°. The 0–1
            // range therefore allows arcs from 0° to 180° only.
            DefaultFlankingAngle = config.Bind("General", "FlankingAngle", 0.5f, new ConfigDescription("Arc behind the enemy that the player should be positioned in to apply the flanking bonus when attacking with any weapon except knife\n" +
                $"Vanilla: 0\nRecommended: 0 = 180°, 0.259 = 150°, 0.5 = 120°, 0.707 = 90°, 0.866 = 60°, 0.966 = 30°, 1 = 0°", new AcceptableValueRange<float>(0f, 1f)));

            // Default true. The description sets a linear damage reduction against the vanilla
            // formula.
            EnableNewArmourFormula = config.Bind<bool>("General", "EnableNewArmourFormula", true, new ConfigDescription("Enable new armour formula (linear damage reduction / damage taken)\n" +
                $"Vanilla: false\nRecommended: true"));

            EnableCustomFlankingBonus = config.Bind<bool>("General", "EnableCustomFlankingBonus", false, new ConfigDescription("Enable custom flanking bonus values for all weapons, configurable below\n" +
                $"Vanilla: false\nRecommended: false"));

            EnableCustomCriticalBonus = config.Bind<bool>("General", "EnableCustomCriticalBonus", false, new ConfigDescription("Enable custom critical damage multiplier bonuses for all weapons, configurable below\n" +
                $"Vanilla: false\nRecommended: false"));

            // Float between 3 and 5 seconds. Values outside the range are clamped to the nearest
            // bound.
            StaggerResetTimer = config.Bind<float>("General", "StaggerResetTimer", 4f, new ConfigDescription("Time after which accumulated stagger damage resets on enemies or the player\n" +
                $"Vanilla: 3\nRecommended: 4", new AcceptableValueRange<float>(3f, 5f)));

            // Default 1.2, the recommended figure. The upper bound of 1.4 caps the counter bonus
            // at a 40% increase over 1.
            CounterDamageBonus = config.Bind<float>("General", "CounterDamageBonus", 1.2f, new ConfigDescription("Damage bonus applied when striking an enemy during their attack animation with a piercing weapon\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 1.4f)));

            // Multiplier limited to 0–1. At the default 0.5, a base speed of 4 becomes 2 while
            // drawing, and 0 is allowed.
            BowsMovementSpeedModifier = config.Bind<float>("Bows", "MovementSpeedModifier", .5f, new ConfigDescription("Movement speed multiplier applied while drawing the bow\n" +
                $"Vanilla: 1\nRecommended: 0.75, 0.5, 0.25", new AcceptableValueRange<float>(0f, 1f)));

            // Lower bound 1, so the scaling can be raised but never reduced below the unmultiplied
            // value.
            DrawSpeedSkillFactorMultiplier = config.Bind("Bows", "DrawSpeedSkillFactorMutliplier", 1f, new ConfigDescription("Multiplier applied to bow's draw speed scaling\n" +
                $"Recommended: 1, 1.5, 2.33", new AcceptableValueRange<float>(1f, 10f)));

            // Seconds subtracted from the base draw time, limited to 0–2. With the default 0, the
            // draw time is unchanged.
            BaseDrawSpeed = config.Bind("Bows", "BaseDrawSpeed", 0f, new ConfigDescription("Subtrahend, in seconds, applied to base draw speed time\n" +
                $"Vanilla: 0\nRecommended: 0, 0.5, 1", new AcceptableValueRange<float>(0f, 2f)));

            // Default 2 equals the vanilla value given in the description. The 1.4 recommendation
            // exists only in the text and is not applied.
            BowsCriticalBonus = config.Bind<float>("Bows", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies with a bow\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            // By the description, 0.3 means 30% of a hit's damage counts toward stagger. For
            // example, a 40-damage arrow would add 12.
            BowsStaggerBonus = config.Bind<float>("Bows", "StaggerBonus", .3f, new ConfigDescription("Part of the bow's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            // Sword regular rotation, limited to 0–1. The default 0.4 sits just above the vanilla
            // 0.3.
            SwordsAttackRotationModifier = config.Bind("Swords", "AttackRotationModifier", .4f, new ConfigDescription("Multiplier for turn speed during swords' regular attack\n" +
                $"Vanilla: 0.3\nRecommended: 0.4", new AcceptableValueRange<float>(0f, 1f)));

            // The vanilla value is 0. The 0.3 default allows some turning during the special
            // attack.
            SwordsSpecialAttackRotationModifier = config.Bind("Swords", "SpecialAttackRotationModifier", .3f, new ConfigDescription("Multiplier for turn speed during swords' special attack\n" +
                $"Vanilla: 0\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            // Default 2.2, inside the 1–3 range shared by every CriticalBonus entry.
            SwordsCriticalBonus = config.Bind<float>("Swords", "CriticalBonus", 2.2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a sword\n" +
                $"Vanilla: 2\nRecommended: 2.2", new AcceptableValueRange<float>(1f, 3f)));

            // Range 1–10. The lower bound of 1 means a flanking multiplier can never reduce
            // damage. This holds for every FlankingBonus entry.
            SwordsFlankingBonus = config.Bind<float>("Swords", "FlankingBonus", 1f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a sword\n" +
                $"Vanilla: 1\nRecommended: 1", new AcceptableValueRange<float>(1f, 10f)));

            // Sword regular and special stagger both default to 0.7, limited to 0–1.
            SwordsStaggerBonus = config.Bind<float>("Swords", "StaggerBonus", .7f, new ConfigDescription("Part of the sword's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.7", new AcceptableValueRange<float>(0f, 1f)));

            SwordsSpecialStaggerBonus = config.Bind<float>("Swords", "SpecialStaggerBonus", .7f, new ConfigDescription("Part of the sword's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.7", new AcceptableValueRange<float>(0f, 1f)));

            // Key repeats the section name ("SwordsSpecialDamage"), unlike most keys here. Range
            // 1–3, with the vanilla 3 at the top.
            SwordsSpecialDamage = config.Bind<float>("Swords", "SwordsSpecialDamage", 2.5f, new ConfigDescription("Damage multiplier for sword's special attack\n" +
                $"Vanilla: 3\nRecommended: 2.5", new AcceptableValueRange<float>(1f, 3f)));

            // Range 0–5. This and the spear special entry are the only rotation settings whose
            // range goes above 1. The default 2 doubles the vanilla turn speed.
            KnivesAttackRotationModifier = config.Bind("Knives", "AttackRotationModifier", 2f, new ConfigDescription("Multiplier for turn speed during knives' regular attack\n" +
                $"Vanilla: 1\nRecommended: 2", new AcceptableValueRange<float>(0f, 5f)));

            // Same 0.3 default and 0–1 range as the sword and club special rotation entries.
            KnivesSpecialAttackRotationModifier = config.Bind("Knives", "SpecialAttackRotationModifier", .3f, new ConfigDescription("Multiplier for turn speed during knives' special attack\n" +
                $"Vanilla: 0\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            // Default 3 sits at the top of the 1–3 range, so it cannot be raised further.
            KnivesCriticalBonus = config.Bind<float>("Knives", "CriticalBonus", 3f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a knife\n" +
                $"Vanilla: 2\nRecommended: 3", new AcceptableValueRange<float>(1f, 3f)));

            // Default 2, the highest FlankingBonus default in this file.
            KnivesFlankingBonus = config.Bind<float>("Knives", "FlankingBonus", 2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a knife\n" +
                $"Vanilla: 1\nRecommended: 2", new AcceptableValueRange<float>(1f, 10f)));

            // Uses the same cosine mapping as the General angle. The default 0.5 gives a 120° arc
            // behind the enemy.
            KnivesFlankingAngle = config.Bind("Knives", "FlankingAngle", .5f, new ConfigDescription("Arc behind the enemy that the player should be positioned in to apply the flanking bonus when attacking with a knife\n" +
                $"Vanilla: 0\nRecommended: 0 = 180°, 0.259 = 150°, 0.5 = 120°, 0.707 = 90°, 0.866 = 60°, 0.966 = 30°, 1 = 0°", new AcceptableValueRange<float>(0f, 1f)));

            // Default 1 is the top of its 0–1 range, so knife hits count their full damage toward
            // stagger by default. The special entry below does the same.
            KnivesStaggerBonus = config.Bind("Knives", "StaggerBonus", 1f, new ConfigDescription("Part of the knife's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1", new AcceptableValueRange<float>(0f, 1f)));

            KnivesSpecialStaggerBonus = config.Bind("Knives", "SpecialStaggerBonus", 1f, new ConfigDescription("Part of the knife's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1", new AcceptableValueRange<float>(0f, 1f)));

            // Club rotation entries share the sword defaults: 0.4 regular and 0.3 special.
            ClubsAttackRotationModifier = config.Bind("Clubs", "AttackRotationModifier", .4f, new ConfigDescription("Multiplier for turn speed during clubs' regular attack\n" +
                $"Vanilla: 0.3\nRecommended: 0.4", new AcceptableValueRange<float>(0f, 1f)));

            ClubsSpecialAttackRotationModifier = config.Bind("Clubs", "SpecialAttackRotationModifier", .3f, new ConfigDescription("Multiplier for turn speed during clubs' special attack\n" +
                $"Vanilla: 0\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            // Default 2 matches vanilla; the 1.4 in the text is only advice.
            ClubsCriticalBonus = config.Bind<float>("Clubs", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a club\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            ClubsFlankingBonus = config.Bind<float>("Clubs", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a club\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 10f)));

            ClubsStaggerBonus = config.Bind<float>("Clubs", "StaggerBonus", 1f, new ConfigDescription("Part of the club's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1", new AcceptableValueRange<float>(0f, 1f)));

            // Range 0–2, so the vanilla 2 is reachable at the top while the default is 1.
            ClubsSpecialStaggerBonus = config.Bind("Clubs", "SpecialStaggerBonus", 1f, new ConfigDescription("Part of the club's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 2\nRecommended: 1", new AcceptableValueRange<float>(0f, 2f)));

            // This is the only rotation entry for sledgehammers. The default 0.3 replaces the
            // vanilla 0.
            SledgehammersAttackRotationModifier = config.Bind("Sledgehammers", "AttackRotationModifier", .3f, new ConfigDescription("Multiplier for turn speed during sledgehammers' regular attack\n" +
                $"Vanilla: 0\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            SledgehammersCriticalBonus = config.Bind<float>("Sledgehammers", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a sledgehammer\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            // Range 0–2 with default 1.6, below the vanilla 2.
            SledgesStaggerBonus = config.Bind("Sledgehammers", "StaggerBonus", 1.6f, new ConfigDescription("Part of the sledge's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 2\nRecommended: 1.6", new AcceptableValueRange<float>(0f, 2f)));

            // Polearm rotation defaults equal the vanilla figures, 0.5 and 0.2.
            PolearmsAttackRotationModifier = config.Bind("Polearms", "AttackRotationModifier", .5f, new ConfigDescription("Multiplier for turn speed during polearms' regular attack\n" +
                $"Vanilla: 0.5\nRecommended: 0.5", new AcceptableValueRange<float>(0f, 1f)));

            PolearmsSpecialAttackRotationModifier = config.Bind("Polearms", "SpecialAttackRotationModifier", .2f, new ConfigDescription("Multiplier for turn speed during polearms' special attack\n" +
                $"Vanilla: 0.2\nRecommended: 0.2", new AcceptableValueRange<float>(0f, 1f)));

            PolearmsCriticalBonus = config.Bind<float>("Polearms", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a polearm\n" +
                $"Vanilla: 2\nRecommended: 2", new AcceptableValueRange<float>(1f, 3f)));

            // Default 1.2, while the description text recommends 1.5.
            PolearmsFlankingBonus = config.Bind<float>("Polearms", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a polearm\n" +
                $"Vanilla: 1\nRecommended: 1.5", new AcceptableValueRange<float>(1f, 10f)));

            PolearmsStaggerBonus = config.Bind("Polearms", "StaggerBonus", .8f, new ConfigDescription("Part of the polearm's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.8", new AcceptableValueRange<float>(0f, 1f)));

            // Range 0–6 keeps the vanilla 6 reachable. The default 1.4 lowers it sharply.
            PolearmsSpecialStaggerBonus = config.Bind<float>("Polearms", "SpecialStaggerBonus", 1.4f, new ConfigDescription("Part of the polearm's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 6\nRecommended: 1.4", new AcceptableValueRange<float>(0f, 6f)));

            SpearsAttackRotationModifier = config.Bind("Spears", "AttackRotationModifier", .3f, new ConfigDescription("Multiplier for turn speed during spears' regular attack\n" +
                $"Vanilla: 0.2\nRecommended: 0.3", new AcceptableValueRange<float>(0f, 1f)));

            // Default 5 matches vanilla. The 0–10 range is the widest of any rotation entry.
            SpearsSpecialAttackRotationModifier = config.Bind("Spears", "SpecialAttackRotationModifier", 5f, new ConfigDescription("Multiplier for turn speed during spears' special attack\n" +
                $"Vanilla: 5\nRecommended: 5", new AcceptableValueRange<float>(0f, 10f)));

            SpearsCriticalBonus = config.Bind<float>("Spears", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a spear\n" +
                $"Vanilla: 2\nRecommended: 2", new AcceptableValueRange<float>(1f, 3f)));

            SpearsFlankingBonus = config.Bind<float>("Spears", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a spear\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 10f)));

            // Regular spear stagger 0.7; the special entry below stays at 1.
            SpearsStaggerBonus = config.Bind("Spears", "StaggerBonus", .7f, new ConfigDescription("Part of the spear's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.7", new AcceptableValueRange<float>(0f, 1f)));

            SpearsSpecialStaggerBonus = config.Bind("Spears", "SpecialStaggerBonus", 1f, new ConfigDescription("Part of the spear's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1", new AcceptableValueRange<float>(0f, 1f)));

            // Seconds, limited to 0–1. The default 0.13 is about half the vanilla 0.25, and 0 is
            // within range.
            ParryTimeWindow = config.Bind("Shields", "ParryTimeWindow", 0.13f, new ConfigDescription("Length of parry time window in seconds\n" +
                $"Vanilla: 0.25\nRecommended: 0.25, 0.13, 0.1", new AcceptableValueRange<float>(0f, 1f)));

            // Uses the same cosine mapping as the flanking angles: 0.5 = cos 60° gives a 120°
            // protected arc.
            ShieldProtectionArc = config.Bind("Shields", "ShieldProtectionArc", .5f, new ConfigDescription("Shield protection arc\n" +
                $"Vanilla: 0\nRecommended: 0 = 180°, 0.259 = 150°, 0.5 = 120°, 0.707 = 90°, 0.866 = 60°, 0.966 = 30°, 1 = 0°", new AcceptableValueRange<float>(0f, 1f)));

            // Default 0.259 ≈ cos 75°, which gives a 150° arc. That is wider than the regular
            // shield's 120°, since a lower value means a wider arc.
            TowerShieldProtectionArc = config.Bind("Shields", "TowerShieldProtectionArc", .259f, new ConfigDescription("Shield protection arc\n" +
                $"Vanilla: 0\nRecommended: 0 = 180°, 0.259 = 150°, 0.5 = 120°, 0.707 = 90°, 0.866 = 60°, 0.966 = 30°, 1 = 0°", new AcceptableValueRange<float>(0f, 1f)));

            // Range -1 to 1. This is the only multiplier range here that extends below zero. The
            // default 0.2 is a quarter of the vanilla 0.8.
            BlockingStaminaRegenModifier = config.Bind<float>("Shields", "BlockingStaminaRegenModifier", .2f, new ConfigDescription("Multiplier to stamina regen while blocking\n" +
                $"Vanilla: 0.8\nRecommended: 0.2", new AcceptableValueRange<float>(-1f, 1f)));

            // Default false, while vanilla behaves as true according to the description.
            EnableRemoteParry = config.Bind<bool>("Shields", "EnableRemoteParry", false, new ConfigDescription("Allow staggering enemies on parrying their projectile attacks\n" +
                $"Vanilla: true\nRecommended: false"));

            // Axe entries follow the club pattern: rotation 0.4, flanking 1.2, critical 2.
            AxesAttackRotationModifier = config.Bind("Axes", "AttackRotationModifier", .4f, new ConfigDescription("Multiplier for turn speed during axes' regular attack\n" +
                $"Vanilla: 0.3\nRecommended: 0.4", new AcceptableValueRange<float>(0f, 1f)));

            AxesCriticalBonus = config.Bind<float>("Axes", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with an axe\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            AxesFlankingBonus = config.Bind<float>("Axes", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with an axe\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 10f)));

            // Default 0.8, limited to 0–1.
            AxesStaggerBonus = config.Bind("Axes", "StaggerBonus", .8f, new ConfigDescription("Part of the axe's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 0.8", new AcceptableValueRange<float>(0f, 1f)));

            // Stored under the singular key "EnableBattleaxeAttackChaining", while the property
            // name is plural. The key is what is matched in the file.
            EnableBattleaxesAttackChaining = config.Bind<bool>("Battleaxes", "EnableBattleaxeAttackChaining", true, new ConfigDescription("Enable the ability to chain 2nd and 3rd attack indefinitely\n" +
                $"Vanilla: false\nRecommended: true"));

            // Additive modifier rather than a multiplier, limited to -1–0. The default -0.1 halves
            // the vanilla -0.2 penalty.
            BattleaxesMovementSpeedModifier = config.Bind("Battleaxes", "BattleaxesMovementSpeedModifier", -.1f, new ConfigDescription("Modifier to player's movement speed applied while wielding a battleaxe\n" +
                $"Vanilla: -0.2\nRecommended: -0.1", new AcceptableValueRange<float>(-1f, 0f)));

            // Description has no vanilla or recommended lines. Default 0.7, range 0–1.
            BattleaxesAttackRotationModifier = config.Bind("Battleaxes", "AttackRotationModifier", .7f, new ConfigDescription("Multiplier for turn speed during battleaxes' regular attacks", new AcceptableValueRange<float>(0f, 1f)));

            // Default 1 sits at the top of its 0–1 range.
            BattleaxesSpecialAttackRotationModifier = config.Bind("Battleaxes", "SpecialAttackRotationModifier", 1f, new ConfigDescription("Multiplier for turn speed during battleaxes' special attack", new AcceptableValueRange<float>(0f, 1f)));

            BattleaxesCriticalBonus = config.Bind<float>("Battleaxes", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a battleaxe\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            BattleaxesFlankingBonus = config.Bind<float>("Battleaxes", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a battleaxe\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 10f)));

            // Default 1.5 equals the upper bound of 0–1.5, so it can only be lowered.
            BattleaxesStaggerBonus = config.Bind("Battleaxes", "StaggerBonus", 1.5f, new ConfigDescription("Part of the battleaxe's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1.5", new AcceptableValueRange<float>(0f, 1.5f)));

            // Range 2–4 puts the default 2 at the lower bound. Values below 2 are clamped up to 2,
            // and the vanilla 4 is the maximum.
            BattleaxesSpecialStaggerBonus = config.Bind("Battleaxes", "SpecialStaggerBonus", 2f, new ConfigDescription("Part of the battleaxe's special attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 4\nRecommended: 2", new AcceptableValueRange<float>(2f, 4f)));

            // Same 0.4 default and 0–1 range as the other regular rotation entries.
            PickaxesAttackRotationModifier = config.Bind("Pickaxes", "AttackRotationModifier", .4f, new ConfigDescription("Multiplier for turn speed during pickaxes' regular attacks\n" +
                $"Vanilla:0.3\nRecommended: 0.4", new AcceptableValueRange<float>(0f, 1f)));

            PickaxesCriticalBonus = config.Bind("Pickaxes", "CriticalBonus", 2f, new ConfigDescription("Multiplier to bonus damage on staggered enemies when attacking with a pickaxe\n" +
                $"Vanilla: 2\nRecommended: 1.4", new AcceptableValueRange<float>(1f, 3f)));

            PickaxesFlankingBonus = config.Bind("Pickaxes", "FlankingBonus", 1.2f, new ConfigDescription("Multiplier to bonus damage when striking an enemy from behind with a pickaxe\n" +
                $"Vanilla: 1\nRecommended: 1.2", new AcceptableValueRange<float>(1f, 10f)));

            // Default 1.6 is the top of its 0–1.6 range.
            PickaxesStaggerBonus = config.Bind("Pickaxes", "StaggerBonus", 1.6f, new ConfigDescription("Part of the pickaxe's attack damage that counts towards staggering enemies\n" +
                $"Vanilla: 1\nRecommended: 1.6", new AcceptableValueRange<float>(0f, 1.6f)));

            // Bool, default true. The description sets the bonus at half the vanilla value at
            // skill 0, rising to full value at skill 100.
            EnableSneakAttackScaling = config.Bind<bool>("Sneak", "EnableSneakAttackScaling", true, new ConfigDescription("Enable or disable new sneak attack bonus damage scaling - by default half vanilla value at sneak 0 and full vanilla value at sneak 100\n" +
                $"Vanilla: Disabled\nRecommended: Enabled"));

            // Range 0–2. Per its description, 0 turns off melee sneak bonuses, and 2 doubles them.
            MeleeSneakAttackModifier = config.Bind("Sneak", "MeleeSneakAttackModifier", 1f, new ConfigDescription("Multiplier for melee sneak attack damage values - setting this to 0 disables melee sneak attack bonuses altogether\n" +
                $"Recommended: 1", new AcceptableValueRange<float>(0f, 2f)));

            // Ranged counterpart with the same 0–2 range and default 1.
            RangedSneakAttackModifier = config.Bind("Sneak", "RangedSneakAttackModifier", 1f, new ConfigDescription("Multiplier for ranged sneak attack damage values - setting this to 0 disables ranged sneak attack bonuses altogether\n" +
                $"Recommended: 1", new AcceptableValueRange<float>(0f, 2f)));

            // Default 1, while the vanilla value is 0. Range 0–2, where 0 disables the XP award
            // according to the description.
            SneakAttackXPModifier = config.Bind<float>("Sneak", "SneakAttackXPModifier", 1f, new ConfigDescription("Multiplier for XP awarded to the player on a successful sneak attack - 0 disables this option entirely\n" +
                $"Vanilla: 0\nRecommended: 0, 1", new AcceptableValueRange<float>(0f, 2f)));
        }
    }
}
