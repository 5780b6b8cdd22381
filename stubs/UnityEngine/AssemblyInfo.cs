// Stand-in for the Unity engine API: the assembly that src compiles and runs against in place of UnityEngine.dll.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]
