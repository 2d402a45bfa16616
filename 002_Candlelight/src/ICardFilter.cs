/*
 * Card filter contract: IsValid tests a single card, and Filter takes a list of cards and returns
 * a list.
 */
using System.Collections.Generic;

public interface ICardFilter
{
    bool IsValid(CardData card);
    List<CardData> Filter(List<CardData> cards);
}
