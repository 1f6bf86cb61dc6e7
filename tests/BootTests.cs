using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

// The start program as the README runs it, twice in one run folder.
public class BootTests
{
    [Fact]
    public void StartBootsAndASecondStartLoadsTheSamePlayer()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-boot", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);

        string first = Start(folder);
        Assert.Contains("ZLoc: localisation en_US loaded", first);
        Assert.Contains("GameProtoDatabase:", first);
        Assert.Contains("GameRegist.PlayerRegister response=", first);
        Assert.Contains("game loaded", first);
        Assert.Contains("HUD up: True", first);
        Assert.Matches(@"market config [1-9]\d* market levels, [1-9]\d* goods, [1-9]\d* shelf levels", first);
        string player = Regex.Match(first, @"player (\d+)").Groups[1].Value;
        Assert.NotEqual("", player);
        Assert.Contains("GameRegist.PlayerRegister response=" + player, first);

        string second = Start(folder);
        Assert.Contains("game loaded", second);
        Assert.Equal(player, Regex.Match(second, @"player (\d+)").Groups[1].Value);
    }

    static string Start(string folder)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120000));
        return output + error.Result;
    }
}
