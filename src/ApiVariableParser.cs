/*
 * Fetches a named list from the server, either email templates or address groups, turns each item
 * into a plain class and writes the list into the running step's TestStand context.
 * TryParseApiVariables picks the query by name and runs it through Read. Read either fills the
 * ApiVariable's Value or records an error or a warning on the parser it returns.
 * TryGetObjectOrDefault hands the value out only while that parser holds no error or warning.
 * TryPutObjectAsStepParameter writes the value into the current context as an array of containers
 * built by ToPropertyObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineUtilities;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// A value a step asks the server for, known by its name, such as "EmailTemplates".
    /// </summary>
    internal class ApiVariable
    {
        public ApiVariable(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// Null until Read stores a converted list or TryPutObjectAtPath sets it; after a
        /// successful read it holds a List&lt;EmailTemplates&gt; or a List&lt;AddressGroups&gt;.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Reads API variables from the server and hands them to the running step. A refusal from the
    /// server is kept as an error and a missing answer as a warning, rather than thrown.
    /// </summary>
    internal class ApiVariableParser
    {
        private const int InsertIfMissing = (int)PropertyOptions.PropOption_InsertIfMissing;

        /// <summary>
        /// Errors and warnings are only ever added, never cleared; each TryParseApiVariables call
        /// starts a new parser.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        private readonly List<string> _warnings = new List<string>();

        public bool HasErrors => _errors.Any();

        public bool HasWarnings => _warnings.Any();

        /// <summary>
        /// Only errors are exposed as text; warnings show only through HasWarnings.
        /// </summary>
        public IEnumerable<string> ApiVariableErrors => _errors;

        /// <summary>
        /// Queries the server for the named variable; the parser returned holds what went wrong.
        /// </summary>
        public static ApiVariableParser TryParseApiVariables(string variableName, out ApiVariable variable)
        {
            var parser = new ApiVariableParser();
            variable = new ApiVariable(variableName);
            // A name other than the two known ones records an error and leaves Value null.
            switch (variableName)
            {
                case "EmailTemplates":
                    parser.Read(variable, api => api.GetTemplateListItems(),
                        template => new EmailTemplates { Id = template.Id, Name = template.Name, Description = template.Description });
                    break;
                case "AddressGroups":
                    parser.Read(variable, api => api.GetAddressGroups(),
                        group => new AddressGroups { Id = group.Id, Name = group.Name, ToAddresses = group.ToAddresses, CcAddresses = group.CcAddresses, BccAddresses = group.BccAddresses });
                    break;
                default:
                    parser._errors.Add($"Unknown API variable '{variableName}'.");
                    break;
            }
            return parser;
        }

        /// <summary>
        /// False once anything went wrong; a variable that holds nothing gives the default.
        /// </summary>
        public bool TryGetObjectOrDefault<T>(ApiVariable variable, T defaultValue, out T value)
        {
            value = defaultValue;
            // A warning fails the read just as an error does, so an unanswered query also yields
            // the default and false.
            if (HasErrors || HasWarnings)
            {
                return false;
            }
            if (variable.Value == null)
            {
                // A null Value, as when the server answered with no list, counts as success with
                // the default.
                return true;
            }
            // The runtime type must match: a List<EmailTemplates> read as List<object> fails
            // because List<T> is not covariant, and the error added below makes every later call
            // on this parser fail too.
            if (variable.Value is T typedValue)
            {
                value = typedValue;
                return true;
            }

            _errors.Add($"'{variable.Path}' does not hold a {typeof(T).Name}.");
            return false;
        }

        public bool TryPutObjectAtPath(ApiVariable variable, object value)
        {
            // Overwrites Value and always succeeds.
            variable.Value = value;
            return true;
        }

        /// <summary>
        /// Writes the variable's value into the running step's context at the given path.
        /// </summary>
        public bool TryPutObjectAsStepParameter(string parameterName, ApiVariable variable)
        {
            SequenceContext context = DotNetAdapter.CurrentContext;
            // With no current context an error is recorded and nothing is written.
            if (context == null)
            {
                _errors.Add($"No step is running to receive '{variable.Path}'.");
                return false;
            }

            ((PropertyObject)context).SetPropertyObject(parameterName, InsertIfMissing, ToPropertyObject(context.Engine, variable.Value));
            return true;
        }

        /// <summary>
        /// Runs one query and leaves one of three outcomes: a SkylineException or an error response
        /// becomes an error, a null response becomes a warning, and otherwise Value holds the
        /// converted list.
        /// </summary>
        private void Read<TItem, TValue>(ApiVariable variable, Func<SmtpAmqpApi, ResultTuple<List<TItem>>> query, Func<TItem, TValue> convert)
        {
            ResultTuple<List<TItem>> response;
            try
            {
                // Each query builds its API object over the shared AssetPerformanceManagement
                // connection.
                response = query(new SmtpAmqpApi(AssetPerformanceManagement.Instance));
            }
            catch (SkylineException exception)
            {
                _errors.Add($"{exception.Error.Name}: {exception.Error.Info}");
                return;
            }

            if (response == null)
            {
                _warnings.Add($"The server did not answer the query for '{variable.Path}'.");
            }
            else if (response.HasError)
            {
                _errors.Add($"{response.Error.Name}: {response.Error.Info}");
            }
            else
            {
                // A response whose Result is null leaves Value null.
                variable.Value = response.Result?.Select(convert).ToList();
            }
        }

        /// <summary>
        /// A list becomes an array of containers, each holding its item's strings and string lists.
        /// </summary>
        private static PropertyObject ToPropertyObject(IEngine engine, object value)
        {
            var array = engine.NewPropertyObject(PropertyValueTypes.PropValType_Container, true, string.Empty, 0);
            int index = 0;
            // A value that is not enumerable, null included, gives an empty array; items go in at
            // offsets 0, 1, 2… in list order.
            foreach (object item in value as IEnumerable ?? Enumerable.Empty<object>())
            {
                var container = engine.NewPropertyObject(PropertyValueTypes.PropValType_Container, false, string.Empty, 0);
                foreach (var property in item.GetType().GetProperties())
                {
                    // Properties typed as string lists become string arrays, and all others are
                    // stored as strings, with a non-string or null value stored as empty. An
                    // AddressGroups item therefore becomes Id and Name strings plus three string
                    // arrays, and a null list becomes an empty array.
                    if (property.PropertyType != typeof(string) && typeof(IEnumerable<string>).IsAssignableFrom(property.PropertyType))
                    {
                        var textArray = engine.NewPropertyObject(PropertyValueTypes.PropValType_String, true, string.Empty, 0);
                        int textIndex = 0;
                        foreach (string text in property.GetValue(item) as IEnumerable<string> ?? Enumerable.Empty<string>())
                        {
                            textArray.SetValStringByOffset(textIndex++, InsertIfMissing, text);
                        }
                        container.SetPropertyObject(property.Name, InsertIfMissing, textArray);
                    }
                    else
                    {
                        container.SetValString(property.Name, InsertIfMissing, property.GetValue(item) as string ?? string.Empty);
                    }
                }
                array.SetPropertyObjectByOffset(index++, InsertIfMissing, container);
            }
            return array;
        }
    }
}
