using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace FenraNia
{
    public static class RaltaTo
    {
        static StackFrame stack;
        
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        /// <summary>
        /// Records the caller's stack frame so the next colored log reports its file, line number and method.
        /// </summary>
        /// <param name="text">The text.</param>
        public static void Log(string text)
        {
            stack = new StackFrame(1, true);
        }


        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        /// <summary>
        /// This logging can handle file name , line number , method name and even parameters with type.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="color">Coloring.</param>
        public static void Log(string text , string color)
        {
            if(stack==null)
                stack = new StackFrame(1, true);

            UnityEngine.Debug.Log(string.Format("{0}:{1} > [{2}]  {3}({4})\n > <color={5}>{6}</color>"
                                                , stack.GetFileName()
                                                , stack.GetFileLineNumber()
                                                , DateTime.Now
                                                , stack.GetMethod().Name
                                                , string.Join(", ",stack.GetMethod().GetParameters().Select(x => x +"").ToArray())
                                                , color , text ));
            stack = null;
        }

    }
}
