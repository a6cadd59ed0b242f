// Does TextMeshPro's part for the sample scripts:
//   dotnet run --project example -- dropdown 2 -1    two dropdown values in, the button clicked, the text out
//   dotnet run --project example -- digits 12a3      typed characters through TMP_DigitValidator
//   dotnet run --project example -- phone 5551234567 typed characters through TMP_PhoneNumberValidator
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Example
{
    static int Main(string[] args)
    {
        Console.WriteLine(Run(args));
        return 0;
    }

    public static string Run(string[] args)
    {
        switch (args[0])
        {
            case "dropdown":
                var go = new GameObject("DropdownSample");
                var sample = go.AddComponent<DropdownSample>();
                var text = go.AddComponent<TextMeshProUGUI>();
                Set(sample, "text", text);
                Set(sample, "dropdownWithoutPlaceholder", Dropdown(go, args[1]));
                Set(sample, "dropdownWithPlaceholder", Dropdown(go, args[2]));
                sample.OnButtonClick();
                return text.text;
            case "digits":
                return Type(ScriptableObject.CreateInstance<TMP_DigitValidator>(), args[1]);
            case "phone":
                return Type(ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>(), args[1]);
            default:
                return "unknown sample: " + args[0];
        }
    }

    static TMP_Dropdown Dropdown(GameObject go, string value)
    {
        var dropdown = go.AddComponent<TMP_Dropdown>();
        dropdown.value = int.Parse(value);
        return dropdown;
    }

    /// <summary>Hands each typed character to the validator as an input field does; the validator writes the text.</summary>
    static string Type(TMP_InputValidator validator, string typed)
    {
        string text = "";
        int caret = 0;
        foreach (char c in typed) validator.Validate(ref text, ref caret, c);
        return text;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
