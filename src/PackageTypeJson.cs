/*
 * Serializable shape for JSON that maps each package code to a list of package type strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class PackageTypeJson
{
    public List<PackageTypeInfo> list;

    [System.Serializable]
    public class PackageTypeInfo
    {
        public string pkgCode;
        public List<string> pkgType;
    }
}
