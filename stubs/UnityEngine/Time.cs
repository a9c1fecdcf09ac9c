// Stands in for UnityEngine.Time and Random: the player loop's fixed-step clock and a seedable generator.
namespace UnityEngine
{
	public static partial class Time
	{
		internal static double sTime, sUnscaled;
		public static float deltaTime, unscaledDeltaTime, timeScale = 1f;
		public static int frameCount;
		public static float time { get { return (float)sTime; } }
		public static float unscaledTime { get { return (float)sUnscaled; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			sUnscaled += dt;
			deltaTime = dt * timeScale;
			sTime += deltaTime;
		}
		// a time that is due within a hair of now counts as due (frame times are not exact in float)
		internal static bool Due(double at) { return sTime >= at - 1e-4; }
		internal static void Reset() { sTime = sUnscaled = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public static partial class Random
	{
		static System.Random sRandom = new System.Random(0);
		static int sSeed;
		public static int seed { get { return sSeed; } set { sSeed = value; sRandom = new System.Random(value); } }
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
	}

	public static partial class Debug
	{
		public static void Log(object message) { if (Engine.Verbose) System.Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Engine.Errors.Add("" + message); Log(message); }
	}
}
