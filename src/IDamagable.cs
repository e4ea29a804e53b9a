/// <summary>
/// Anything an ability can hit: players (PlayerStatus) and the tutorial's target dummy.
/// </summary>
public interface IDamagable
{
	void DoDamage(float damage, short abilityId);

	void DoDamage(float damage, short abilityId, PlayerStatus abilityOwner);

	void AddActionStop(float duration);

	void AddSpeedDebuff(float duration, int amount);
}
