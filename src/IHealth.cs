using System;

/// <summary>
/// Something with health a health bar can show.
/// </summary>
public interface IHealth
{
    event Action<int> OnHealthChanged;
    int Health { get; }
    int MaxHealth { get; }
}
