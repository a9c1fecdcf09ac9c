// Stands in for UnityEngine.Time and Random: the player loop's fixed-step clock and a seedable generator.
namespace UnityEngine
{
	public static partial class Time
	{
		internal static double sTime, sUnscaled, sLevelStart;
		public static float deltaTime, unscaledDeltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float time { get { return (float)sTime; } }
		public static float unscaledTime { get { return (float)sUnscaled; } }
		public static float realtimeSinceStartup { get { return (float)sUnscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(sTime - sLevelStart); } }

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
		internal static void Reset() { sTime = sUnscaled = sLevelStart = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public static partial class Random
	{
		static System.Random sRandom = new System.Random(0);
		static int sSeed;
		public static int seed { get { return sSeed; } set { sSeed = value; sRandom = new System.Random(value); } }
		public static float value { get { return (float)sRandom.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
		public static Vector2 insideUnitCircle { get { float a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
	}

	public static partial class Debug
	{
		public static void Log(object message) { if (Engine.Verbose) System.Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogWarning(object message, Object context) { Log(message); }
		public static void LogError(object message) { Engine.Errors.Add("" + message); Log(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(System.Exception e) { Engine.Error(e, null); }
		public static void Break() { }
		public static bool isDebugBuild { get { return false; } }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}
}
