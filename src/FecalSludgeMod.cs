/*
 * Keeps three player-tunable values for an edible item, shows them as sliders in the mod settings
 * window, saves them and writes them into the loaded item and mood definitions. The constructor
 * loads the saved values into a static settings object. The window changes that object directly
 * and pushes its values into the definitions every time it is drawn.
 */
using Verse;
using UnityEngine;
using RimWorld;
using System.Linq;

namespace Eat_Shit
{
    // Mod 主类
    public class FecalSludgeMod : Mod
    {
        public static FecalSludgeSettings settings;

        public FecalSludgeMod(ModContentPack content) : base(content)
        {
            // GetSettings fills the fields through ExposeData, so saved values replace the
            // defaults before the window first opens.
            settings = GetSettings<FecalSludgeSettings>();
            // The defs load after the mod is created.
            LongEventHandler.ExecuteWhenFinished(ApplySettingsToDef);
        }

        public override void DoSettingsWindowContents(Rect inRect)
        {
            Listing_Standard listing = new Listing_Standard();
            listing.Begin(inRect);

            listing.Label($"营养值（原版餐食约0.5，生肉0.05）: {settings.Nutrition:F2}");
            settings.Nutrition = listing.Slider(settings.Nutrition, 0.01f, 1.0f);

            listing.Label($"食物中毒概率: {settings.FoodPoisonChance:P0}");
            settings.FoodPoisonChance = listing.Slider(settings.FoodPoisonChance, 0f, 1f);

            listing.Label($"心情惩罚（负数，例如-15）: {settings.MoodPenalty:F0}");
            // The slider range -50 to 0 keeps the mood effect from ever becoming positive.
            settings.MoodPenalty = listing.Slider(settings.MoodPenalty, -50f, 0f);

            listing.Gap();
            if (listing.ButtonText("重置为默认值"))
            {
                settings.Nutrition = 0.05f;
                settings.FoodPoisonChance = 0.5f;
                settings.MoodPenalty = -15f;
                // Write saves the reset values at once rather than waiting for a later save.
                settings.Write();
                ApplySettingsToDef();
            }

            listing.End();

            // This runs on every draw of the window, so a slider change reaches the definitions on
            // the next frame.
            ApplySettingsToDef();
        }

        public override string SettingsCategory()
        {
            return "会员制殖民地数值设置";
        }

        private void ApplySettingsToDef()
        {
            ThingDef def = DefDatabase<ThingDef>.GetNamed("FecalSludge", true);
            if (def == null) return;

            // An existing nutrition entry is updated in place, and one is added only when none
            // exists, so repeated calls never stack duplicates.
            var nutritionStat = def.statBases?.FirstOrDefault(stat => stat.stat == StatDefOf.Nutrition);
            if (nutritionStat != null) nutritionStat.value = settings.Nutrition;
            else def.statBases.Add(new StatModifier { stat = StatDefOf.Nutrition, value = settings.Nutrition });

            var poisonStat = def.statBases?.FirstOrDefault(stat => stat.stat == StatDefOf.FoodPoisonChanceFixedHuman);
            if (poisonStat != null) poisonStat.value = settings.FoodPoisonChance;
            else def.statBases.Add(new StatModifier { stat = StatDefOf.FoodPoisonChanceFixedHuman, value = settings.FoodPoisonChance });

            ThoughtDef thought = DefDatabase<ThoughtDef>.GetNamed("EatShit", true);
            if (thought?.stages != null && thought.stages.Count > 0)
            {
                // Only the first stage of the thought is changed.
                thought.stages[0].baseMoodEffect = settings.MoodPenalty;
            }
        }
    }

    public class FecalSludgeSettings : ModSettings
    {
        public float Nutrition = 0.05f;
        public float FoodPoisonChance = 0.5f;
        public float MoodPenalty = -15f;

        public override void ExposeData()
        {
            // These fallback defaults match the field initializers and the reset button, so a
            // missing key loads the same values that a reset gives.
            Scribe_Values.Look(ref Nutrition, "Nutrition", 0.05f);
            Scribe_Values.Look(ref FoodPoisonChance, "FoodPoisonChance", 0.5f);
            Scribe_Values.Look(ref MoodPenalty, "MoodPenalty", -15f);
        }
    }
}
