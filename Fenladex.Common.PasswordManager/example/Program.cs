// Example: opens the password manager, then prints the passwords stored (local, then global).
using System;
using Fenladex.Common.PasswordManager;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ManagePasswords.ShowUI();
        foreach (string password in new ManagePasswords().GetAllPasswords("FenladexManage.cs"))
        {
            Console.WriteLine(password);
        }
    }
}
