/// <summary>
/// Протокол акта: катсцена, диалог, битва или геймплей. A finished act sends callbackFunction to
/// the object named callbackObject.
/// </summary>
public interface IAct
{
	void ResetState();
	void Pause();
	void Play(string callbackObject, string callbackFunction, bool fastForward);
	string GetName();
}
