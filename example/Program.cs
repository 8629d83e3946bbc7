/*
 * Drives the scene from text commands by reflection. Main builds the scene once through
 * Scene.Build and prints it, then runs and reprints it for each non-blank input line. Scene.Roots
 * is the list that Run searches and Print walks, so the two always see the same objects. Run turns
 * a line into a component, a method and converted arguments, and reports any failure as one line
 * instead of stopping the loop. At end of input the avatar is destroyed and taken out of
 * Scene.Roots, so the last printout shows the scene without it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The host: starts the scene, then calls one public method a line from standard input, as the
/// scene's buttons would, and prints the scene after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameObject avatar = Scene.Build();
        Console.WriteLine("> (start)");
        Print();
        string line;
        // ReadLine returns null at end of input, which ends the loop and leads to the teardown
        // below.
        while ((line = Console.ReadLine()) != null)
        {
            // A blank or all-space line is skipped with no echo and no printout.
            if (line.Trim() == "")
                continue;
            Console.WriteLine("> " + line);
            Run(line);
            Print();
        }
        // Destroy takes the avatar's hierarchy out of the engine's scene list but not out of
        // Scene.Roots, which Print walks, so the next line removes it there as well.
        UnityEngine.Object.Destroy(avatar);
        Scene.Roots.Remove(avatar);
        Console.WriteLine("> (avatar destroyed)");
        Print();
    }

    /// <summary>
    /// "Component Method args...": the component is found by its type name, the method by its name and
    /// argument count; a quoted argument keeps its spaces.
    /// </summary>
    private static void Run(string line)
    {
        try
        {
            // A token is either a quoted run with no inner quote or a run of non-spaces, and its
            // quotes are then trimmed. For example, ColorChanger ApplyEyeSight 1 1 0.5 0 gives the
            // component and method words plus the arguments 1, 1, 0.5 and 0, and "a b" becomes the
            // single argument a b. A one-word line makes words[1] throw below, and the catch
            // reports that.
            string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            string[] args = words.Skip(2).ToArray();
            // Searches the roots in Roots order, inactive objects included, and takes the first
            // component whose type name equals the first word, so a component type found on
            // several objects resolves to the earliest one.
            MonoBehaviour target = Scene.Roots.SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .FirstOrDefault(each => each.GetType().Name == words[0]);
            if (target == null)
                throw new ArgumentException("no component " + words[0]);
            // GetMethods includes inherited public methods. The first method with a matching name
            // whose required-to-total parameter range holds the argument count wins, so same-count
            // overloads are decided by reflection order.
            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(each => each.Name == words[1]
                && args.Length <= each.GetParameters().Length && args.Length >= each.GetParameters().Count(p => !p.IsOptional));
            if (method == null)
                throw new ArgumentException("no method " + words[1] + " taking " + args.Length + " arguments");
            // Parameters past the given arguments take their declared defaults; the count check
            // above ensures that each of these is optional.
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result = method.Invoke(target, values);
            if (method.ReturnType != typeof(void))
                Console.WriteLine("-> " + result);
        }
        catch (Exception e)
        {
            // Invoke wraps the called method's exception in TargetInvocationException, so the
            // inner message is shown when there is one; lookup and conversion errors have no inner
            // exception and show their own message.
            Console.WriteLine("Exception: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// A Color parameter takes an HTML colour string such as #FF8800 or a colour name. Every other
    /// type goes through ChangeType with the invariant culture, so a decimal is written with a dot,
    /// as in 0.5.
    /// </summary>
    private static object Convert(string arg, Type type)
    {
        if (type != typeof(Color))
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        Color color;
        if (!ColorUtility.TryParseHtmlString(arg, out color))
            throw new FormatException("not an html colour: " + arg);
        return color;
    }

    private static void Print()
    {
        foreach (GameObject root in Scene.Roots)
            Print(root, "  ");
    }

    /// <summary>
    /// Depth-first: the object's line, then its components two spaces deeper, then each child four
    /// spaces deeper in child order. The position shown is the transform's world position.
    /// </summary>
    private static void Print(GameObject obj, string indent)
    {
        Console.WriteLine(indent + obj.name + (obj.activeSelf ? "" : " (inactive)") + " position=" + obj.transform.position + " scale=" + obj.transform.localScale);
        foreach (Component component in obj.GetComponents<Component>())
            Console.WriteLine(indent + "  - " + component);
        for (int i = 0; i < obj.transform.childCount; i++)
            Print(obj.transform.GetChild(i).gameObject, indent + "    ");
    }
}
