public class NorvitiaPlatform
{
    public enum PlatformType
    {
        Amazon,
        Blackberry,
        GooglePlay,
        PcBuild,
        WindowsPhone,
        WindowsStore,
        MacAppStore,
        Samsung,
        ChromeWebStore,
        Kongregate,
        Facebook,
        Web,
        Linux,
        Nook
    }

    public enum RegistrationType
    {
        Demo,
        Full,
        Trial
    }

    // The build that runs here; a build (or the host) sets them.
    public static PlatformType platformType = PlatformType.Linux;
    public static RegistrationType registrationType = RegistrationType.Trial;
    public static bool IsPromoBuild = false;
}
