/// <summary>
/// The text commands take 0 to 10 and the numeric ones, from Length, 11 and above; SearchFilterBox
/// and SearchFilter rely on that split.
/// </summary>
public enum SearchFilterCommand
{
    Anagram, Subanagram, Pattern, Contains, FrontHook, BackHook, FrontInner, BackInner, Last,
    Definition, Tag,
    Length, Value, NumAnagrams, Vowels, Consonants, LightConsonants, HeavyConsonants, Order,
    Seen, Right, Wrong, Score, Rank
}

public enum SearchFilterOperator
{
    Equal, Less, LessEqual, More, MoreEqual, Range
}
