using System;
using System.Collections.Generic;

/// <summary>
/// The registration office of a city: its facility row, level and the characters registered.
/// </summary>
[Serializable]
public class CharacterRegistrationData
{
	public int _registrationId;
	public short _level;
	public List<long> _characterList = new List<long>();
}
