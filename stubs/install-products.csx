// Stand-in for the product installer, which can't be had here: writes what it would leave in the
// registry on a new machine: a customer number, with no notification shown yet, and two installed
// versions with a few product flags each.
// Usage: csharp stubs/install-products.csx
using Microsoft.Win32;

Registry.CurrentUser.DeleteSubKeyTree(@"Software\DXNotifications", false);
using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DXNotifications")) {
    key.SetValue("UserNo", "C-1001");
}
Registry.LocalMachine.DeleteSubKeyTree(@"Software\DXProducts", false);
using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\DXProducts\19.1")) {
    key.SetValue("Grid", 1L, RegistryValueKind.QWord);
    key.SetValue("Editors", 8L, RegistryValueKind.QWord);
}
using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\DXProducts\20.2")) {
    key.SetValue("Reporting", 2L, RegistryValueKind.QWord);
}
System.Console.WriteLine("installed: customer C-1001; 19.1 (Grid, Editors), 20.2 (Reporting)");
