/// <summary>
/// Contract for objects that take damage and report their current and maximum HP.
/// </summary>
public interface IDamagable {
    void TakeDamage(float damage);

    void TakeDamage(float damage, IDamagable sender);

    float GetCurrentHP();

    float GetMaxHP();
}
