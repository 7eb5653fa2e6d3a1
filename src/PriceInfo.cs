/*
 * Pairs a currency with an integer price. The parameterless constructor leaves gold and 0, because
 * gold is the enum's zero value.
 */
using System;

[Serializable]
public class PriceInfo
{
    public enum Currency
    {
        gold,
        diamond,
        socialPoint
    }

    public Currency currency;
    public int price;

    public PriceInfo() { }

    public PriceInfo(Currency _currency, int _price)
    {
        this.currency = _currency;
        this.price = _price;
    }
}
