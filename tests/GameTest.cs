using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test loads the example's scene anew, with empty saves and a seeded Random, as one run of
    /// the game; objects kept by DontDestroyOnLoad live on from test to test, as they would.
    /// </summary>
    public abstract class GameTest
    {
        protected readonly StringWriter Output = new StringWriter();
        protected readonly Host Host;

        static GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }

        protected GameTest(int seed = 1)
        {
            PlayerPrefs.DeleteAll();
            Input.touches = new Touch[0];
            Input.SetMouseButton(false);
            UnityEngine.Random.InitState(seed);
            Host = new Host(Output);
            Host.Start();
        }

        /// <summary>Types the commands into the example and returns the screen it shows after them.</summary>
        protected string Type(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Run(command);
            }
            return Host.Show();
        }

        /// <summary>Plays a run that ends at once: the second part's weak jump hits the first.</summary>
        protected string EndRun(bool scoreOne = false)
            => Type(scoreOne ? new[] { "click Play", "wait 1.5", "hold 0.6", "wait 1.5", "hold 0.1", "wait 1.5" }
                : new[] { "click Play", "wait 1.5", "hold 0.1", "wait 1.5" });

        protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        protected static T Field<T>(object target, string name) => (T)FieldInfo(target, name).GetValue(target);

        protected static void SetField(object target, string name, object value) => FieldInfo(target, name).SetValue(target, value);

        private static System.Reflection.FieldInfo FieldInfo(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                                                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
