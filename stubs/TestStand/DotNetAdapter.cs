// Stand-in for TestStand's .NET adapter: the attributes and the exception a code module uses, and a
// call runner that does what the adapter does for a step. It finds the class, takes its static Instance
// (or makes a new object), invokes the method with the step's arguments (a SequenceContext parameter
// gets the step's context), keeps that context reachable while the call runs, and writes the return
// and out values into the step result (a copy, for a property object). A thrown exception sets the step status to Error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;

namespace NationalInstruments
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AdapterAttribute : Attribute
    {
        public bool PromoteAnnotations { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DefaultTextAttribute : Attribute
    {
        public DefaultTextAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    /// <summary>
    /// Thrown by a code module to end the call and set the step's status to Error.
    /// </summary>
    public class ExitAdapterCallAndStepException : Exception
    {
        public ExitAdapterCallAndStepException()
            : base("The code module ended the step.")
        {
        }
    }

    public static class DotNetAdapter
    {
        [ThreadStatic]
        private static SequenceContext _currentContext;

        /// <summary>
        /// The context of the step whose code module is running on this thread; null outside a call.
        /// </summary>
        public static SequenceContext CurrentContext => _currentContext;

        /// <summary>
        /// Runs one step's call. Arguments are matched to parameters by name; the step result gets
        /// "ReturnValue", each out parameter under its name, and "Status" ("Error" with
        /// "Error.Msg" when the call throws).
        /// </summary>
        public static void Call(SequenceContext context, PropertyObject stepResult, string assemblyName, string className, string methodName, JObject arguments)
        {
            const int insert = (int)PropertyOptions.PropOption_InsertIfMissing;
            Type type = Assembly.Load(assemblyName).GetType(className, true);
            arguments = arguments ?? new JObject();
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName)
                .FirstOrDefault(m => m.GetParameters().Where(IsArgument).Select(p => p.Name).OrderBy(n => n)
                    .SequenceEqual(arguments.Properties().Select(p => p.Name).OrderBy(n => n)))
                ?? throw new MissingMethodException(className, methodName);

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = parameters.Select(p => p.ParameterType == typeof(SequenceContext) ? context
                : p.IsOut ? null
                : ToArgument(arguments[p.Name], p.ParameterType)).ToArray();

            SequenceContext previous = _currentContext;
            _currentContext = context;
            try
            {
                object target = method.IsStatic ? null
                    : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) ?? Activator.CreateInstance(type);
                object returnValue = method.Invoke(target, values);
                SetResultValue(stepResult, "ReturnValue", returnValue);
                foreach (ParameterInfo parameter in parameters.Where(p => p.IsOut))
                {
                    SetResultValue(stepResult, parameter.Name, values[parameter.Position]);
                }
            }
            catch (TargetInvocationException exception)
            {
                stepResult.SetValString("Status", insert, "Error");
                stepResult.SetValBoolean("Error.Occurred", insert, true);
                stepResult.SetValString("Error.Msg", insert, exception.InnerException?.Message);
            }
            finally
            {
                _currentContext = previous;
            }
        }

        private static bool IsArgument(ParameterInfo parameter) => !parameter.IsOut && parameter.ParameterType != typeof(SequenceContext);

        /// <summary>
        /// An object parameter takes an array as string[] and a single value as itself.
        /// </summary>
        private static object ToArgument(JToken token, Type type)
        {
            if (type != typeof(object))
            {
                return token.ToObject(type);
            }
            return token is JArray array ? array.Select(item => item.ToString()).ToArray() : ((JValue)token).Value;
        }

        private static void SetResultValue(PropertyObject stepResult, string name, object value)
        {
            const int insert = (int)PropertyOptions.PropOption_InsertIfMissing;
            switch (value)
            {
                case null:
                    break;
                case PropertyObject propertyObject:
                    stepResult.SetPropertyObject(name, insert, PropertyObject.FromToken(propertyObject.ToJson()));
                    break;
                case bool flag:
                    stepResult.SetValBoolean(name, insert, flag);
                    break;
                case string text:
                    stepResult.SetValString(name, insert, text);
                    break;
                case IEnumerable<string> texts:
                    stepResult.SetPropertyObject(name, insert, PropertyObject.FromToken(new JArray(texts)));
                    break;
                default:
                    stepResult.SetValNumber(name, insert, Convert.ToDouble(value));
                    break;
            }
        }
    }
}
