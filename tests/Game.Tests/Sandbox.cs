// Test isolation: each test method runs again inside a fresh AssemblyLoadContext, so the game's and the engine
// stand-in's statics start new. A test starts with `if (Sandbox.Isolate()) return;`.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

public static class Sandbox
{
    class Context : AssemblyLoadContext
    {
        readonly string m_Dir;
        public Context(string dir) : base("Sandbox", true) { m_Dir = dir; }

        // the game, the stand-ins and the tests load fresh; the runtime and the test framework are shared
        protected override Assembly Load(AssemblyName name)
        {
            string n = name.Name;
            if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") return null;
            string path = Path.Combine(m_Dir, n + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    // In the default context: runs the calling test in a new context, rethrows its failure, returns true.
    // Inside that context: returns false, so the test body runs.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Isolate([CallerMemberName] string method = null)
    {
        var here = typeof(Sandbox).Assembly;
        if (AssemblyLoadContext.GetLoadContext(here).Name == "Sandbox") return false;
        var testType = new StackFrame(1).GetMethod().DeclaringType;
        var context = new Context(Path.GetDirectoryName(here.Location));
        try
        {
            var type = context.LoadFromAssemblyName(here.GetName()).GetType(testType.FullName, true);
            var test = Activator.CreateInstance(type);
            try
            {
                type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                    .Invoke(test, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                (test as IDisposable)?.Dispose();
            }
        }
        finally
        {
            context.Unload();
        }
        return true;
    }
}
