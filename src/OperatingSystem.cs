/*
 * The operating system OperatingSystems finds from the platform. It is declared in the global
 * namespace, where it takes precedence over System.OperatingSystem in files using System.
 */
public enum OperatingSystem
{
    iOS,
    Android
}
