/// <summary>
/// Holds one flag marking that the saved configuration has been loaded.
/// </summary>
public class ConfigurationModel {
    private bool m_isDone = false;
    
    public bool IsDone {
        get { return this.m_isDone; }
        set { this.m_isDone = value; }
    }
}
