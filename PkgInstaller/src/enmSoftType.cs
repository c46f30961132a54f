namespace PkgInstaller
{
    /// <summary>The kinds of package the installer takes, by file extension.</summary>
    internal enum enmSoftType
    {
        Pxl,
        deb
    }
}
