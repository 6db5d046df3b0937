/// <summary>
/// Pairs a Bonus with flags for whether it may go on bows, swords or armour; the empty constructor
/// allows none.
/// </summary>
public class BonusMeta
{
    public Bonus bonus;
    public bool onBows;
    public bool onSwords;
    public bool onArmor;

    public BonusMeta()
    {
        this.bonus = new Bonus();
        this.onBows = false;
        this.onSwords = false;
        this.onArmor = false;
    }

    public BonusMeta(Bonus bonus, bool onBows, bool onSwords, bool onArmor)
    {
        this.bonus = bonus;
        this.onBows = onBows;
        this.onSwords = onSwords;
        this.onArmor = onArmor;
    }
}
