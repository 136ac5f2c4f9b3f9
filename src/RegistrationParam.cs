using System;

/// <summary>
/// The registration office of one other world, as the server lists them.
/// </summary>
[Serializable]
public class RegistrationParam
{
	public int _worldId;
	public CharacterRegistrationData _registrationData = new CharacterRegistrationData();
}
