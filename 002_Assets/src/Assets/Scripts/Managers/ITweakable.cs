// Something that reads values from cTweakablesManager: it is told to re-read them when they change (remote data).
public interface ITweakable
{
	void UpdateTweakables();
}
