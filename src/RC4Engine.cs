/*
 * RC4 stream cipher for the savegame. Only the low byte of each character is XORed with the key
 * stream, so the crypted text keeps valid UTF-16 characters and survives the Unicode file.
 */
public class RC4Engine
{
	public string InClearText { get; set; }
	public string CryptedText { get; set; }

	private string key;

	public RC4Engine(string _key)
	{
		key = _key;
	}

	public void Encrypt()
	{
		CryptedText = Crypt(InClearText);
	}

	public void Decrypt()
	{
		InClearText = Crypt(CryptedText);
	}

	private string Crypt(string _in)
	{
		int[] s = new int[256];
		for(int i = 0; i < 256; i++)
		{
			s[i] = i;
		}
		for(int i = 0, j = 0; i < 256; i++)
		{
			j = (j + s[i] + (key.Length > 0 ? key[i % key.Length] : 0)) & 255;
			Swap(s, i, j);
		}

		char[] result = new char[_in.Length];
		for(int n = 0, i = 0, j = 0; n < _in.Length; n++)
		{
			i = (i + 1) & 255;
			j = (j + s[i]) & 255;
			Swap(s, i, j);
			result[n] = (char)(_in[n] ^ s[(s[i] + s[j]) & 255]);
		}
		return new string(result);
	}

	private static void Swap(int[] _s, int _i, int _j)
	{
		int t = _s[_i];
		_s[_i] = _s[_j];
		_s[_j] = t;
	}
}
