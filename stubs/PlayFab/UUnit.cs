// Stand-in for the PlayFab SDK's UUnit test framework (the part of PlayFab/UUnit that
// UnityIncrementalTestRunner uses): a small working runner. A test is a public instance method
// with no parameters marked [UUnitTest] on a non-abstract class derived from the given
// UUnitTestCase type; each runs on a fresh instance and fails by throwing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PlayFab.UUnit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UUnitTestAttribute : Attribute { }

    public abstract class UUnitTestCase { }

    public class UUnitTestResult
    {
        public int RunCount, PassedCount;
        public readonly List<string> Failures = new List<string>();

        public string Summary()
        {
            return RunCount + " tests run, " + PassedCount + " passed, " + Failures.Count + " failed" + string.Concat(Failures.Select(f => "\n" + f));
        }
    }

    public class UUnitTestSuite
    {
        readonly Queue<MethodInfo> pending = new Queue<MethodInfo>();
        readonly UUnitTestResult results = new UUnitTestResult();

        public void FindAndAddAllTestCases(Type testCaseType)
        {
            IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            });
            foreach (Type t in types.Where(t => t.IsClass && !t.IsAbstract && testCaseType.IsAssignableFrom(t)).OrderBy(t => t.FullName))
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.IsDefined(typeof(UUnitTestAttribute), true) && m.GetParameters().Length == 0).OrderBy(m => m.Name))
                    pending.Enqueue(m);
        }

        /// <summary>Runs the next test; true once every test has run.</summary>
        public bool RunOneTest()
        {
            if (pending.Count == 0) return true;
            MethodInfo m = pending.Dequeue();
            results.RunCount++;
            try
            {
                m.Invoke(Activator.CreateInstance(m.ReflectedType, true), null);
                results.PassedCount++;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                results.Failures.Add(m.ReflectedType.Name + "." + m.Name + ": " + e.GetType().Name + ": " + e.Message);
            }
            return pending.Count == 0;
        }

        public UUnitTestResult GetResults() { return results; }
    }
}
