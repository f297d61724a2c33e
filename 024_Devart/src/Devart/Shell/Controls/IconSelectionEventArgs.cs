/*
 * Carries an editor's view info with the icon list and index to draw. A handler may change the
 * index before painting, but only the constructor sets the list.
 */
namespace Devart.Shell.Controls {

  public class IconSelectionEventArgs : System.EventArgs {

    private ImageTextEditViewInfo FViewInfo;
    private int FImageIndex;
    private object FImageList;

    public IconSelectionEventArgs(ImageTextEditViewInfo vi) {
      FViewInfo = vi;
      this.ImageIndex = vi.ImageIndex;
      this.ImageList = vi.ImageList;
    }

    public ImageTextEditViewInfo ViewInfo {
      get { return FViewInfo; }
    }

    public int ImageIndex {
      get { return FImageIndex; }
      set { FImageIndex = value; }
    }

    public object ImageList {
      get { return FImageList; }
      private set { FImageList = value; }
    }
  }
}
