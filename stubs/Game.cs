// Stand-in for the game, which is not here: what the mod calls, on the console.
using System.Xml.Linq;
using RimWorld;
using UnityEngine;
using Verse;

namespace UnityEngine
{
    public struct Rect
    {
    }
}

namespace RimWorld
{
    public class ThoughtDef : Def
    {
        public List<ThoughtStage> stages;
    }

    public class ThoughtStage
    {
        public float baseMoodEffect;
    }

    public static class StatDefOf
    {
        public static Def Nutrition = new Def { defName = "Nutrition" };
        public static Def FoodPoisonChanceFixedHuman = new Def { defName = "FoodPoisonChanceFixedHuman" };
    }
}

namespace Verse
{
    public class Def
    {
        public string defName;
    }

    public class StatModifier
    {
        public Def stat;
        public float value;
    }

    public class ThingDef : Def
    {
        public List<StatModifier> statBases;
    }

    public static class DefDatabase<T> where T : Def
    {
        public static List<T> AllDefs = new();

        /// <summary>
        /// The errorOnFail argument is ignored here, so a missing name gives null silently, whereas
        /// the game also logs an error when errorOnFail is true.
        /// </summary>
        public static T GetNamed(string defName, bool errorOnFail) => AllDefs.Find(def => def.defName == defName);
    }

    public class ModContentPack
    {
    }

    public static class LongEventHandler
    {
        internal static Action whenFinished;

        public static void ExecuteWhenFinished(Action action) => whenFinished += action;
    }

    public abstract class Mod
    {
        private ModSettings modSettings;

        public Mod(ModContentPack content)
        {
        }

        public T GetSettings<T>() where T : ModSettings, new()
        {
            // Each call builds and loads a fresh settings object, unlike the game, which keeps the
            // first one on the mod and returns that same object on later calls.
            modSettings = new T();
            modSettings.Scribe(false);
            return (T)modSettings;
        }

        public void WriteSettings() => modSettings.Write();

        public abstract void DoSettingsWindowContents(Rect inRect);

        public abstract string SettingsCategory();
    }

    public abstract class ModSettings
    {
        public abstract void ExposeData();

        public void Write() => Scribe(true);

        internal void Scribe(bool save)
        {
            string path = GetType().Name + ".xml";
            Scribe_Values.saving = save;
            Scribe_Values.node = save || !File.Exists(path) ? new XElement("Settings") : XElement.Load(path);
            ExposeData();
            if (save) Scribe_Values.node.Save(path);
        }
    }

    public static class Scribe_Values
    {
        internal static bool saving;
        internal static XElement node;

        public static void Look(ref float value, string key, float defaultValue)
        {
            // Every value is written, even one equal to its default, which the game leaves out of
            // the file unless forced.
            if (saving) node.Add(new XElement(key, value));
            else value = (float?)node.Element(key) ?? defaultValue;
        }
    }

    public class Listing_Standard
    {
        public void Begin(Rect rect)
        {
        }

        public void End()
        {
        }

        public void Gap() => Console.WriteLine();

        public void Label(string text) => Console.WriteLine(text);

        // A typed number moves the slider within its range.
        public float Slider(float value, float min, float max) => float.TryParse(Console.ReadLine(), out float typed) ? Math.Clamp(typed, min, max) : value;

        public bool ButtonText(string label)
        {
            Console.WriteLine($"[{label}]");
            return !string.IsNullOrEmpty(Console.ReadLine());
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The mod is created before the defs load, as in the game.
            Type modType = Directory.GetFiles(Path.Combine(args[0], "Assemblies"), "*.dll")
                .SelectMany(dll => System.Reflection.Assembly.LoadFrom(dll).GetTypes()).First(type => type.IsSubclassOf(typeof(Mod)));
            Mod mod = (Mod)Activator.CreateInstance(modType, new ModContentPack());
            foreach (XElement defs in Directory.GetFiles(Path.Combine(args[0], "Defs"), "*.xml").Select(XElement.Load))
            {
                DefDatabase<ThingDef>.AllDefs.AddRange(defs.Elements("ThingDef").Select(x => new ThingDef
                {
                    defName = (string)x.Element("defName"),
                    statBases = x.Elements("statBases").Elements().Select(s => new StatModifier { stat = (Def)typeof(StatDefOf).GetField(s.Name.LocalName).GetValue(null), value = (float)s }).ToList()
                }));
                DefDatabase<ThoughtDef>.AllDefs.AddRange(defs.Elements("ThoughtDef").Select(x => new ThoughtDef
                {
                    defName = (string)x.Element("defName"),
                    stages = x.Elements("stages").Elements("li").Select(li => new ThoughtStage { baseMoodEffect = (float)li.Element("baseMoodEffect") }).ToList()
                }));
            }
            LongEventHandler.whenFinished?.Invoke();

            // The window, given input: drawn while it lasts, then once more to show the last values.
            Console.WriteLine(mod.SettingsCategory());
            bool open = Console.In.Peek() != -1;
            while (open)
            {
                open = Console.In.Peek() != -1;
                mod.DoSettingsWindowContents(new Rect());
            }
            mod.WriteSettings();

            foreach (ThingDef def in DefDatabase<ThingDef>.AllDefs)
            {
                Console.WriteLine($"{def.defName}: {string.Join(", ", def.statBases.Select(s => $"{s.stat.defName} {s.value}"))}");
            }
            foreach (ThoughtDef def in DefDatabase<ThoughtDef>.AllDefs)
            {
                Console.WriteLine($"{def.defName}: {string.Join(", ", def.stages.Select(s => s.baseMoodEffect))}");
            }
        }
    }
}
