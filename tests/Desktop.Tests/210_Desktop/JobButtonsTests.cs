/*
 * Builds a job buttons manager over a throwaway app context in a fresh temp folder, calls Load,
 * and checks what the manager derives from the job buttons settings: the page count, the buttons
 * per column, the menu page's titles and enabled flags, and stepping the selection. Load must run
 * before any page or menu is read. The last test edits a page, saves, waits for pending saves and
 * reads the result back through a second manager on the same context. That test also covers
 * removing image files that no page refers to when saving.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.JobButtons;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The job buttons manager under the job buttons screens: pages and the menu page laid out from the
/// settings, moving to the next button, and the edits saved back.
/// </summary>
public sealed class JobButtonsTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("jobbuttons-").FullName;

    /// <summary>
    /// Deletes the folder recursively, which also removes any image files the manager copied into
    /// it.
    /// </summary>
    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Gives an assigned job-mode button with a name; a plain new() button stays unassigned with an
    /// empty name.
    /// </summary>
    private static JobButtonConfiguration Job(string name) => new() { ButtonType = JobButtonTypes.JobMode, Name = name };

    private PriraTor.Core.Common.AppContext Context()
    {
        var context = Desktop.Context(_root);
        // 4 buttons a page in 2 columns: 4 pages (and 4 menu buttons); buttons 5 and 6 are on page 2.
        context.AppConfig.JobButtons = new JobButtonsConfiguration
        {
            ButtonsPerPage = 4, ColumnsPerPage = 2, ButtonUpdateSeconds = 3, JobButtonPage = 2, JobButtonIndex = 4,
            ColumnNames = ["Sales", ""],
            Buttons = [new(), new(), new(), new(), Job("Invoices"), Job("Orders")],
        };
        return context;
    }

    [Fact]
    public void Pages_and_menu_are_laid_out_from_the_settings()
    {
        var manager = new JobButtonsManager(Context(), Desktop.Log);
        manager.Load();

        // The configured 3 seconds is read back as 10, so the manager raises an update interval
        // this low; 4 buttons in 2 columns gives 2 a column.
        Assert.Equal((4, 2, 10), (manager.PageCount, manager.ButtonsPerColumn, manager.ButtonUpdateSeconds));
        Assert.Equal(new[] { "Invoices", "Orders", "", "" }, manager.GetPageByNumber(2).Buttons.Select(b => b.Model.Name));
        // A menu button is titled by its page's column names, else "Page N" when a button is assigned.
        var menu = manager.GetMenuPage().Columns.SelectMany(c => c.Buttons).ToList();
        // Page 1 takes "Sales" from ColumnNames although none of its buttons is assigned. Pages 3
        // and 4 have neither a column name nor an assigned button, so their menu buttons are blank
        // and disabled.
        Assert.Equal(new[] { ("Sales", true), ("Page 2", true), ("", false), ("", false) }, menu.Select(b => (b.Title, b.Enabled)));
    }

    [Fact]
    public void Menu_has_one_button_a_page_when_the_columns_do_not_divide_the_buttons()
    {
        var context = Desktop.Context(_root);
        // 15 buttons a page in 2 columns: 8 a column, so the menu's 16 places hold the 15 pages.
        context.AppConfig.JobButtons = new JobButtonsConfiguration { ButtonsPerPage = 15, ColumnsPerPage = 2 };
        var manager = new JobButtonsManager(context, Desktop.Log);
        manager.Load();

        // 15 divided by 2 rounds up to 8 a column, and the page count equals ButtonsPerPage, one
        // page for each menu button.
        Assert.Equal((15, 8), (manager.PageCount, manager.ButtonsPerColumn));
        // Numbering runs from 1 to 15, with no button in the sixteenth place.
        Assert.Equal(Enumerable.Range(1, 15), manager.GetMenuPage().Columns.SelectMany(c => c.Buttons).Select(b => b.ButtonNumber));
    }

    [Fact]
    public void Next_button_moves_only_onto_an_assigned_button_on_the_same_page()
    {
        var manager = new JobButtonsManager(Context(), Desktop.Log);
        manager.Load();

        // The selection starts at index 4 (Invoices, the first button of page 2); index 5 (Orders)
        // is assigned, so the move succeeds.
        Assert.True(manager.TryMoveToNextButton());
        Assert.Equal(5, manager.SelectedButtonIndex);
        // Index 6 is the third button of page 2 and is unassigned, so the move fails and the
        // selection stays where it was.
        Assert.False(manager.TryMoveToNextButton());
        Assert.Equal(5, manager.SelectedButtonIndex);
    }

    [Fact]
    public void Saved_edits_are_read_back_and_unused_logos_removed()
    {
        var context = Context();
        var manager = new JobButtonsManager(context, Desktop.Log);
        manager.Load();
        var logo = Path.Combine(_root, "logo.png");
        File.WriteAllText(logo, "png");
        Assert.Equal(JobButtonsAddImageResult.Success, manager.AddImageFile(JobButtonsImageFolder.ColumnImages, new FileInfo(logo), JobButtonsImageNamingStratergy.None, out var kept));
        // A second copy with naming None finds a file of that name already in the folder.
        Assert.Equal(JobButtonsAddImageResult.FileAlreadyExists, manager.AddImageFile(JobButtonsImageFolder.ColumnImages, new FileInfo(logo), JobButtonsImageNamingStratergy.None, out _));
        // AppendSuffix stores the same file under another name; no page will reference this copy,
        // so Save is expected to delete it.
        Assert.Equal(JobButtonsAddImageResult.Success, manager.AddImageFile(JobButtonsImageFolder.ColumnImages, new FileInfo(logo), JobButtonsImageNamingStratergy.AppendSuffix, out var unused));

        var page = manager.GetPageByNumber(3);
        page.BackgroundColour = "#FF0000";
        // Only the first copy is referenced by a page, which is what keeps it through Save.
        page.Columns[1].ImagePath = kept!.FullName;
        page.Columns[1].Buttons[0].Model = Job("Returns");
        // UpdatePage passes the edited page back to the manager before Save writes the settings.
        manager.UpdatePage(page);
        manager.Save();
        // Waiting on the context lets the file checks and the reload below see the finished save.
        context.WaitForPendingSaves();

        Assert.False(File.Exists(unused!.FullName));
        var reloaded = new JobButtonsManager(context, Desktop.Log);
        reloaded.Load();
        var page3 = reloaded.GetPageByNumber(3);
        Assert.Equal(("#FF0000", kept.FullName, "Returns"), (page3.BackgroundColour, page3.Columns[1].ImagePath, page3.Columns[1].Buttons[0].Model.Name));
        // With 2 buttons a column on the menu, the first button of column 1 is the third menu
        // button, the one for page 3. It is now titled "Page 3" and enabled because Returns is
        // assigned there.
        var menu_button = reloaded.GetMenuPage().Columns[1].Buttons[0];
        Assert.Equal(("Page 3", true), (menu_button.Title, menu_button.Enabled));
    }
}
