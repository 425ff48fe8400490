// A key and its value (a notification's text and fire date from the config).
public class PMPair<K, V>
{
	public K Key;
	public V Value;

	public PMPair(K key, V value)
	{
		Key = key;
		Value = value;
	}
}
