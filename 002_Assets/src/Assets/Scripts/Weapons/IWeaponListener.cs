/// <summary>
/// Told by a weapon (see cWeapon.SetListener) of each projectile it fires and of its power up time running out
/// </summary>
public interface IWeaponListener
{
	void OnWeaponFire(cProjectile projectile);
	/// <summary>
	/// Passes the weapon so one listener can tell several weapons apart.
	/// </summary>
	void OnWeaponExpire(cWeapon weapon);
	void OnWeaponIndicatorTime();		// Its power up is about to run out
}
