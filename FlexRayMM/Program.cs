/*
 * Runs the Data Manager from a text script. Main picks a script file or standard input, and Run
 * reads it line by line, echoes each command, passes its words to Execute and counts the commands
 * that throw. Execute dispatches on the first word to import, list, show, set, save, open and
 * clear, or to Call, which invokes a method of the node supporter, wizard or checker by
 * reflection. Find and Id turn an id or a node short name into an element, Convert parses text
 * into the type a parameter needs, and Text prints any result. Save writes two binary-serialized
 * objects into one file, and open reads them back in the same order through ProjectBinder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.FlexRayMM.DataManager;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM
{
    /// <summary>
    /// The console start of the Data Manager: it takes the place of the GUI and the project manager.
    /// Reads one command a line from a script file or from standard input (see README.md).
    /// </summary>
    public static class Program
    {
        #region start

        /// <summary>
        /// Runs the commands of the script given as first argument, or of standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            // A first argument is taken as the script path; with no arguments the commands come
            // from the console.
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            // The count of failed commands becomes the process exit code, so 0 means every command
            // ran.
            return Run(input, Console.Out);
        }

        /// <summary>
        /// Creates the Data Manager and runs the commands read from <paramref name="input"/>.
        /// </summary>
        /// <returns>The number of commands that failed.</returns>
        public static int Run(TextReader input, TextWriter output)
        {
            DataManager.DataManager dataManager = new DataManager.DataManager(
                (id, priority, sender, arguments) => output.WriteLine("[{0}] {1} {2}", priority, id,
                    string.Join(" ", (arguments ?? new object[0]).Select(Text))));
            int failed = 0;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Runs of spaces and tabs separate words, so no single argument can hold a space;
                // only "set" joins its trailing words back together.
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with "#" are skipped without an
                // echo and do not count as commands.
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                // The "> " echo marks where each command's output starts; the console tests split
                // the captured output on these markers.
                output.WriteLine("> " + line.Trim());
                try
                {
                    Execute(dataManager, words, output);
                }
                catch (Exception exception)
                {
                    // A failing command is counted and reported, and the loop goes on with the
                    // next line. A missing argument also lands here, as an
                    // IndexOutOfRangeException from words[n].
                    failed++;
                    // Methods invoked through reflection in Call wrap their exceptions in
                    // TargetInvocationException, so the inner one is printed to show the real type
                    // and message.
                    Exception inner = exception is TargetInvocationException ? exception.InnerException : exception;
                    output.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
                }
            }
            return failed;
        }

        #endregion

        #region commands

        private static void Execute(DataManager.DataManager dataManager, string[] words, TextWriter output)
        {
            // Both components are fetched for every command, whatever the command is.
            IECUNetworkFileReader reader = dataManager.GetECUNetworkFileReader();
            IdSPACENodeManager nodeManager = dataManager.GetdSPACENodeManager();
            switch (words[0])
            {
                case "import":
                    // The file format defaults to "FIBEX" when no third word is given.
                    reader.ImportECUNetwork(words[1], words.Length > 2 ? words[2] : "FIBEX");
                    // Refreshes the node structure from the newly read network; the CAN test lists
                    // the node's ECU elements right after an import.
                    dataManager.RefreshAfterECUNetworkRead();
                    break;
                case "formats":
                    foreach (object format in reader.GetSupportedFileFormats())
                    {
                        output.WriteLine(format + ": " + Text(reader.GetSupportedFileFormatVersion(format.ToString())));
                    }
                    break;
                case "list":
                    // "list <type> [node]" reads the node structure only when the third word is
                    // exactly "node". Enum.Parse matches the type name case-sensitively and throws
                    // for an unknown name.
                    IDataStructure data = words.Length > 2 && words[2] == "node" ? dataManager.GetdSPACENodeData() : dataManager.GetECUNetworkData();
                    foreach (IElement element in data.GetElements((EElementType)Enum.Parse(typeof(EElementType), words[1])))
                    {
                        output.WriteLine(element.Id + " " + element.ShortName);
                    }
                    break;
                case "show":
                    // "show <id> [structure]": without a structure word, Find prefers the node
                    // structure.
                    Show(Find(dataManager, words[1], words.Length > 2 ? words[2] : null), output);
                    break;
                case "set":
                    IParameter parameter = Find(dataManager, words[1]).GetParameter(words[2]);
                    // The value is every word after the parameter name, joined with single spaces,
                    // then converted to the parameter's declared Type.
                    parameter.Value = Convert(string.Join(" ", words.Skip(3)), parameter.Type);
                    break;
                case "supporter":
                    // "supporter", "wizard" and "checker" share one form: words[1] is the method
                    // name and the remaining words are its arguments.
                    Call(dataManager, nodeManager.GetdSPACENodeConfigurationSupporter(), typeof(IdSPACENodeConfigurationSupporter), words, output);
                    break;
                case "wizard":
                    Call(dataManager, nodeManager.GetdSPACENodeConfigurationWizard(), typeof(IdSPACENodeConfigurationWizard), words, output);
                    break;
                case "checker":
                    Call(dataManager, nodeManager.GetdSPACENodeConsistencyChecker(), typeof(IdSPACENodeConsistencyChecker), words, output);
                    break;
                case "save":
                    using (Stream stream = File.Create(words[1]))
                    {
                        // The reader's data is written first and the Data Manager's second. Open
                        // reads them back in this same order, so the two sides must stay in step.
                        new BinaryFormatter().Serialize(stream, ((IProjectComponent)reader).DataObject);
                        new BinaryFormatter().Serialize(stream, dataManager.DataObject);
                    }
                    break;
                case "open":
                    using (Stream stream = File.OpenRead(words[1]))
                    {
                        // Both objects are read before either is assigned, so a refused or broken
                        // file leaves both components as they were.
                        object readerData = new BinaryFormatter { Binder = new ProjectBinder() }.Deserialize(stream);
                        object dataManagerData = new BinaryFormatter { Binder = new ProjectBinder() }.Deserialize(stream);
                        ((IProjectComponent)reader).DataObject = readerData;
                        dataManager.DataObject = dataManagerData;
                    }
                    break;
                case "clear":
                    dataManager.ClearDataStructure();
                    break;
                default:
                    // An unknown command throws, so Run counts it as failed.
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        #endregion

        #region project file

        /// <summary>
        /// Lets a project file hold only the types that a saved project holds: the Data Manager's own, the framework's
        /// collections of them and plain values. Any other type refuses the file before it is built.
        /// </summary>
        private sealed class ProjectBinder : SerializationBinder
        {
            /// <summary>
            /// Allowed generic definitions are Dictionary, List, KeyValuePair and the generic
            /// comparer classes behind EqualityComparer&lt;int&gt;.Default and
            /// EqualityComparer&lt;object&gt;.Default, which a serialized Dictionary refers to.
            /// </summary>
            private static readonly Type[] m_Collections = { typeof(Dictionary<,>), typeof(List<>), typeof(KeyValuePair<,>),
                EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition(), EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition() };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from the assembly-qualified name the stream carries. A name
                // that cannot be resolved gives null and is refused like a foreign type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsProjectType(type))
                {
                    // Throwing here stops deserialization before an object of the named type is
                    // created. The console test expects this SerializationException for a file
                    // holding StringBuilder objects.
                    throw new SerializationException("The project file holds a type that no project holds: " + typeName);
                }
                return type;
            }

            private static bool IsProjectType(Type type)
            {
                if (type.IsGenericType)
                {
                    // A generic type passes only if its definition is listed and each type
                    // argument passes in turn. For example, Dictionary<string, List<int>> is
                    // accepted, while List<StringBuilder> is refused at StringBuilder.
                    return m_Collections.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsProjectType);
                }
                // A non-generic type passes if it comes from the Data Manager's assembly (its
                // enums included), is a primitive, or is string or Version. Arrays match none of
                // these, so they are refused.
                return type.Assembly == typeof(DataManager.DataManager).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(Version);
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Gets an element of the structure named (network or node), else the node's where the node holds the id.
        /// </summary>
        private static IElement Find(IDataManager dataManager, string id, string structure = null)
        {
            // A node short name is turned into an id first, so both forms work after this point.
            id = Id(dataManager, id);
            // With no structure word, the node structure wins whenever it holds the id. For
            // example, "show FR_EngineStatus" prints the HILFrame and "show FR_EngineStatus
            // network" prints the ECUFrame. Any word other than "node" selects the network.
            bool node = structure == null ? dataManager.GetdSPACENodeData().ContainsElement(id) : structure == "node";
            return node ? dataManager.GetdSPACENodeData().GetElement(id) : dataManager.GetECUNetworkData().GetElement(id);
        }

        /// <summary>
        /// Gets the id of an element given by its id or, for the node's elements whose ids are made at run time, by its short name.
        /// </summary>
        private static string Id(IDataManager dataManager, string text)
        {
            // An exact id in either structure is returned unchanged before any short-name lookup.
            if (dataManager.GetECUNetworkData().ContainsElement(text) || dataManager.GetdSPACENodeData().ContainsElement(text))
            {
                return text;
            }
            // The short-name lookup searches only the node structure and needs exactly one match.
            // With no match or several, the text is returned as given and the caller's GetElement
            // receives it unchanged.
            IElement[] named = dataManager.GetdSPACENodeData().Elements.Values.Where(e => e.ShortName == text).ToArray();
            return named.Length == 1 ? named[0].Id : text;
        }

        private static void Show(IElement element, TextWriter output)
        {
            // Prints a header of type, id and short name, then one indented line per parameter,
            // then one "child" line per child.
            output.WriteLine(element.Type + " " + element.Id + " " + element.ShortName);
            foreach (IParameter parameter in element.GetParameters().Values)
            {
                output.WriteLine("  " + parameter.Id + " = " + Text(parameter.Value));
            }
            // A child reachable under several element types would be listed again; HashSet.Add
            // returns false for an id already seen, which filters it out.
            HashSet<string> shown = new HashSet<string>();
            foreach (EElementType type in Enum.GetValues(typeof(EElementType)))
            {
                IList<IElement> childs;
                try
                {
                    // Types an element cannot hold make GetChilds throw and are skipped. A null
                    // list is treated as empty.
                    childs = element.GetChilds(type) ?? new List<IElement>();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (IElement child in childs.Where(c => shown.Add(c.Id)))
                {
                    output.WriteLine("  child " + child.Type + " " + child.Id + " " + child.ShortName);
                }
            }
        }

        private static void Call(IDataManager dataManager, object target, Type interfaceType, string[] words, TextWriter output)
        {
            string[] arguments = words.Skip(2).ToArray();
            // The overload is chosen by name and argument count alone. When none matches, First
            // throws InvalidOperationException and the command counts as failed.
            MethodInfo method = interfaceType.GetMethods().First(m => m.Name == words[1] && m.GetParameters().Length == arguments.Length);
            // Arguments for parameters whose names end in "Id" pass through Id first, so a node
            // short name can stand for a runtime id. Every argument is then converted to its
            // parameter's type.
            object[] values = method.GetParameters().Select((p, i) => Convert(p.Name.EndsWith("Id") ? Id(dataManager, arguments[i]) : arguments[i], p.ParameterType)).ToArray();
            object result = method.Invoke(target, values);
            // Void methods print "done". Otherwise the result goes through Text, so a checker's
            // bool prints as "True" or "False".
            output.WriteLine(method.ReturnType == typeof(void) ? "done" : Text(result));
        }

        private static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                // Enum values are parsed by name, case-sensitively, or by their numeric string.
                return Enum.Parse(type, text);
            }
            // The literal "null" gives null. An object parameter receives the text as a string.
            // The invariant culture makes "2.5" parse with a dot on any machine.
            return text == "null" ? null : System.Convert.ChangeType(text, type == typeof(object) ? typeof(string) : type, CultureInfo.InvariantCulture);
        }

        private static string Text(object value)
        {
            if (value is IElement)
            {
                // Elements print as their id alone, so the graph behind them is never expanded.
                return ((IElement)value).Id;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                // A key/value pair prints as "key: value", with both sides formatted recursively.
                return Text(value.GetType().GetProperty("Key").GetValue(value)) + ": " + Text(value.GetType().GetProperty("Value").GetValue(value));
            }
            if (value is IEnumerable && !(value is string))
            {
                // Strings are excluded here because they are IEnumerable too. Other sequences
                // print bracketed with recursive items, for example a list of two elements as "[A,
                // B]".
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Text)) + "]";
            }
            return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
