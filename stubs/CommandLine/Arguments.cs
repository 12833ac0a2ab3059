// Stand-in for the CommandLine.Utility argument parser, which no registry serves: it reads the
// "-name value" form that Form1.showUsage prints, with only the members Form1 calls.
using System.Collections.Generic;

namespace CommandLine.Utility
{
    public class Arguments
    {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// A word that starts with '-' and a letter names a parameter; the word after it is its value,
        /// or "" when another name or nothing follows. Other words, such as the program path, are skipped.
        /// </summary>
        public Arguments(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (IsName(args[i]))
                {
                    bool hasValue = i + 1 < args.Length && !IsName(args[i + 1]);
                    parameters[args[i].Substring(1)] = hasValue ? args[++i] : "";
                }
            }
        }

        /// <summary>The value of the parameter, or null when it was not given.</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return parameters.TryGetValue(name, out value) ? value : null;
            }
        }

        private static bool IsName(string word)
        {
            return word.Length > 1 && word[0] == '-' && char.IsLetter(word[1]);
        }
    }
}
