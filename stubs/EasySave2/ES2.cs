// Stand-in for Easy Save 2 (ES2): each identifier is its own file in Application.persistentDataPath,
// as ES2 stores an identifier without "?tag=" as a file name. Values are written as invariant text.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
    static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier);

    public static void Save<T>(T param, string identifier)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(identifier), Convert.ToString(param, CultureInfo.InvariantCulture) ?? "");
    }

    public static T Load<T>(string identifier)
    {
        string path = PathOf(identifier);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: nothing saved at " + identifier, path);
        return (T)Convert.ChangeType(File.ReadAllText(path), typeof(T), CultureInfo.InvariantCulture);
    }

    public static bool Exists(string identifier) => File.Exists(PathOf(identifier));
}
