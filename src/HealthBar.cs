using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar whose image fills with the health of what it shows; it follows the health changes.
/// </summary>
[RequireComponent(typeof(Image))]
public class HealthBar : MonoBehaviour
{
    private IHealth healthUnit;

    public void Init(IHealth healthUnit)
    {
        if (this.healthUnit != null)
        {
            this.healthUnit.OnHealthChanged -= Refresh;
        }
        this.healthUnit = healthUnit;
        healthUnit.OnHealthChanged += Refresh;
        Refresh(healthUnit.Health);
    }

    private void Refresh(int health)
    {
        int maxHealth = healthUnit.MaxHealth;
        GetComponent<Image>().fillAmount = maxHealth > 0 ? (float)health / maxHealth : 0f;
    }
}
