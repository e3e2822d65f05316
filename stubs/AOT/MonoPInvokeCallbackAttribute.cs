// Stand-in for Unity's AOT namespace: MonoPInvokeCallbackAttribute (marks static methods handed to native code
// as callbacks under IL2CPP). The project only imports the namespace; the attribute has no effect here.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
