/*
 * Checks two parts without the host: an RC4Engine round trip of text with non-ASCII characters,
 * and a loca table loaded from XML, read and edited.
 */
using System.Text;
using GarvoMex;
using Xunit;

public class SaveAndLocaTests
{
	[Fact]
	public void Rc4RoundTripKeepsText()
	{
		string clear = "1\nline § with ünïcode\n2\nПарк 公园\n";
		RC4Engine rc4 = new RC4Engine("key");
		rc4.InClearText = clear;
		rc4.Encrypt();
		string crypted = rc4.CryptedText;
		Assert.NotEqual(clear, crypted);

		RC4Engine back = new RC4Engine("key");
		back.CryptedText = crypted;
		back.Decrypt();
		Assert.Equal(clear, back.InClearText);
	}

	[Fact]
	public void LocaTableLoadsLooksUpAndEdits()
	{
		ILocaManager loca = ILocaManager.Instance();
		string xml = "<language id=\"en\"><Default><HELLO>Hello</HELLO></Default><characterset>Helo</characterset></language>";
		Assert.True(loca.LoadFromText(Encoding.UTF8.GetBytes(xml)));
		// Keys join the section and the tag with a dot; an unknown key gives null here, and a key
		// set through the editor reads back at once.
		Assert.Equal("Hello", loca["Default.HELLO"]);
		Assert.Null(loca["Default.MISSING"]);

		ILocaEdit edit = ILocaManager.GetEditor();
		Assert.True(edit.Set("Default.BYE", "Bye"));
		Assert.Equal("Bye", loca["Default.BYE"]);
		Assert.Contains("<BYE>Bye</BYE>", edit.SaveToText());
	}
}
