using System.ComponentModel;
using System.Drawing;

namespace Devart.SytaTor.Controls
{
  /// <summary>
  /// State of one row of the search progress (one database).
  /// </summary>
  public enum TaskState
  {
    Waiting,
    InProgress,
    Complete,
    Error
  }

  /// <summary>
  /// One row of the search progress: the database, its state and image, the step it is at and its position.
  /// </summary>
  public class TaskViewModel : INotifyPropertyChanged
  {
    private string description;
    private string progressDescription;
    private TaskState status;
    private Image image;
    private int position;
    private int minimum;
    private int maximum = 100;

    public string Description { get { return description; } set { Set(ref description, value, nameof(Description)); } }

    public string ProgressDescription { get { return progressDescription; } set { Set(ref progressDescription, value, nameof(ProgressDescription)); } }

    public TaskState Status { get { return status; } set { Set(ref status, value, nameof(Status)); } }

    public Image Image { get { return image; } set { Set(ref image, value, nameof(Image)); } }

    public int Position { get { return position; } set { Set(ref position, value, nameof(Position)); } }

    public int Minimum { get { return minimum; } set { Set(ref minimum, value, nameof(Minimum)); } }

    public int Maximum { get { return maximum; } set { Set(ref maximum, value, nameof(Maximum)); } }

    public event PropertyChangedEventHandler PropertyChanged;

    private void Set<T>(ref T field, T value, string name)
    {
      if (Equals(field, value))
        return;
      field = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
