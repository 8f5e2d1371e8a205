/*
 * Checks that game data survives a restart in the encrypted save file. A second test checks that
 * data left under an old PlayerPrefs key is moved into that file on start and the key is removed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SavedDataTests
{
    [Fact]
    public void DataIsEncryptedAndReadBackOnTheNextStart()
    {
        using (TestGame g = new TestGame())
        {
            Conf.Instance.m_cdGlobal.AddLePoint(42);
            Conf.Instance.m_cdStore.Install(7);
            // The save file must not contain readable key names, which shows that its content is
            // encrypted.
            Assert.DoesNotContain("Global_LePoint", File.ReadAllText(g.m_strSandbox + "/Documents/Common2.MPQ"));
            g.Restart("Title");
            Assert.Equal(42, Conf.Instance.m_cdGlobal.GetLePoint());
            Assert.True(Conf.Instance.m_cdStore.IsInstall(7));
            Assert.False(Conf.Instance.m_cdStore.IsInstall(8));
            // The restart counts as a second logon.
            Assert.Equal(2, Conf.Instance.m_cdGlobal.GetLogonCount());
        }
    }

    [Fact]
    public void OldPlayerPrefsDataMovesIntoTheFile()
    {
        using (TestGame g = new TestGame())
        {
            Conf.Instance.m_cdGlobal.AddLePoint(55);
            string strFile = g.m_strSandbox + "/Documents/Common2.MPQ";
            // The save file's bytes are stored as Base64 under the old key, and the file is
            // deleted, so only the PlayerPrefs copy remains.
            PlayerPrefs.SetString("5Yqg5a+G5pWw5o2u0", Convert.ToBase64String(File.ReadAllBytes(strFile)));
            File.Delete(strFile);
            g.Restart("Title");
            Assert.Equal(55, Conf.Instance.m_cdGlobal.GetLePoint());
            Assert.False(PlayerPrefs.HasKey("5Yqg5a+G5pWw5o2u0"));
            Assert.True(File.Exists(strFile));
        }
    }
}
