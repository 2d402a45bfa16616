// TeamSystem builds one per role of team_system_data.
public class TeamRole {

	public readonly int id;
	private string slug;
	private int power;

	public TeamRole(int id, string slug, int power) {
		this.id = id;
		this.slug = slug;
		this.power = power;
	}

	public int GetID() { return id; }
	public string GetSlug() { return slug; }
	public int GetPower() { return power; }
}
