// Stands in for the Unity engine (UnityEngine.dll): filled in by the engine stand-in issue.
namespace UnityEngine { }
