/*
 * Exercises persons, log-in, roles and the commands a role switches on, using the shared
 * "Database" collection. NewPerson and SaveRole create and save the rows each test builds on, and
 * every person's name comes from DatabaseFixture.Unique so tests do not collide in shared tables.
 * Log-in lookups are checked by name and password, persons are edited and deleted by guid, and
 * roles are saved with one flag per module and read back. The last test drives a command
 * collection from a role to enable and show commands and to route clicks from bound Windows Forms
 * items.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalneVia.CData.SQL;
using MeterERP.Authorization;
using MeterERP.Authorization.Commander;
using MeterERP.Core.DB;
using Xunit;

namespace Tests
{
    /// <summary>Persons, log in, roles and the commands that follow a role, against the stand-in.</summary>
    [Collection("Database")]
    public class AuthorizationTests
    {
        /// <summary>
        /// Creates and saves a person with the given password. The Assert stops the calling test at
        /// the failed save rather than later, at a null lookup.
        /// </summary>
        static PersonInfo NewPerson(string password)
        {
            PersonInfo person = PersonInfo.NewPersonInfo();
            person.Name = DatabaseFixture.Unique("P");
            person.Password = password;
            person.Sex = Sex.Woman;
            person.PostDescription = "检定";
            Assert.True(person.Save());
            return person;
        }

        /// <summary>
        /// Builds a role holding every module that ModuleInfo.Get returns, and enables only those
        /// whose ModuleCmdName is listed. With no names passed, every module is added disabled.
        /// </summary>
        static Role SaveRole(PersonInfo person, params string[] enabledCmds)
        {
            Role role = Role.New(person);
            foreach (ModuleInfo module in ModuleInfo.Get())
            {
                module.Enabled = enabledCmds.Contains(module.ModuleCmdName);
                role.Add(module);
            }
            Assert.True(role.Save());
            return role;
        }

        [Fact]
        public void Login_FindsThePersonOnlyWithTheRightPassword()
        {
            PersonInfo person = NewPerson("secret");
            PersonInfo login = PersonInfo.GetPersonInfo(person.Name, "secret");
            Assert.True(login == person);
            // A person found by log-in must come back neither new nor dirty, so it has no unsaved
            // changes.
            Assert.False(login.IsNew || login.IsDirty);
            Assert.Null(PersonInfo.GetPersonInfo(person.Name, "wrong"));
            // Reads the raw Password column with plain SQL to check that the stored value does not
            // contain the plain-text password.
            using (SqlClient db = SQLDB.NewDB())
                Assert.DoesNotContain("secret", Convert.ToString(db.ExecuteScalar("select Password from MeterERP_PersonInfo where PersonGuid = '" + person.PersonGuid + "'")));

            // A second person gets the same name but a different password. Each password must then
            // find only its own person, so the lookup matches on name and password together, not
            // on name alone.
            PersonInfo namesake = NewPerson("other");
            namesake.Name = person.Name;
            Assert.True(namesake.Save());
            Assert.Equal(namesake.PersonGuid, PersonInfo.GetPersonInfo(person.Name, "other").PersonGuid);
            Assert.Equal(person.PersonGuid, PersonInfo.GetPersonInfo(person.Name, "secret").PersonGuid);
        }

        [Fact]
        public void Persons_AreListedEditedAndDeleted()
        {
            PersonInfo person = NewPerson("1");
            Assert.Contains(PersonInfo.GetPersonInfo(), p => p.PersonGuid == person.PersonGuid);

            PersonInfo loaded = PersonInfo.GetPersonInfo(person.PersonGuid);
            loaded.PostDescription = "组装";
            loaded.Sex = Sex.Man;
            Assert.True(loaded.Save());
            PersonInfo edited = PersonInfo.GetPersonInfo(person.PersonGuid);
            Assert.Equal("组装", edited.PostDescription);
            Assert.Equal(Sex.Man, edited.Sex);

            Assert.True(edited.Delete());
            Assert.Null(PersonInfo.GetPersonInfo(person.PersonGuid));
            // Deleting a person that is already deleted returns false rather than throwing.
            Assert.False(edited.Delete());
        }

        [Fact]
        public void Person_WithoutNameIsNotFull()
        {
            string message;
            PersonInfo person = PersonInfo.NewPersonInfo();
            // A name of only spaces counts as missing, so IsFull fails and gives a message. A
            // one-letter name is enough to pass.
            person.Name = "  ";
            Assert.False(person.IsFull(out message));
            Assert.NotEmpty(message);
            person.Name = "A";
            Assert.True(person.IsFull(out message));
        }

        [Fact]
        public void Role_KeepsModulePermissionsAndReplacesThemOnSave()
        {
            PersonInfo person = NewPerson("1");
            // A person with no saved role gets null from GetRole, not an empty role.
            Assert.Null(Role.GetRole(person));
            SaveRole(person, "Verify");

            Role role = Role.GetRole(PersonInfo.GetPersonInfo(person.Name, "1"));
            // The reread role holds one entry per module, enabled or not. IsUsable is true only
            // for enabled modules, and false for a command name that no module has.
            Assert.Equal(ModuleInfo.Get().Length, role.GetModuleArray().Length);
            Assert.True(role.IsUsable("Verify"));
            Assert.False(role.IsUsable("BeAssembly"));
            Assert.False(role.IsUsable("NoSuchCommand"));

            // ClearModuleInfo followed by Save replaces the stored module list instead of merging
            // with it. After saving only BeAssembly, the reread role holds a single module and no
            // longer contains Verify.
            role.ClearModuleInfo();
            ModuleInfo beAssembly = ModuleInfo.Get().First(m => m.ModuleCmdName == "BeAssembly");
            beAssembly.Enabled = true;
            role.Add(beAssembly);
            Assert.True(role.Save());
            Role reread = Role.GetRole(person);
            Assert.Single(reread.GetModuleArray());
            Assert.True(reread.IsUsable("BeAssembly"));
            Assert.False(reread.Contain("Verify"));
        }

        /// <summary>
        /// Label's OnClick is protected, so this subclass exposes it to raise Click the way a user
        /// click would.
        /// </summary>
        class ClickableLabel : Label
        {
            public void Click() { OnClick(EventArgs.Empty); }
        }

        [Fact]
        public void Commands_FollowTheRoleAndDriveBoundItems()
        {
            PersonInfo person = NewPerson("1");
            SaveRole(person, "DataView");
            Role role = Role.GetRole(person);

            CommandCollection commands = new CommandCollection();
            Command dataView = new Command("数据查看", "DataView", 0);
            Command verify = new Command("检定", "Verify", 1);
            Command other = new Command("其他", "Other", 2);
            commands.Add(dataView);
            commands.Add(verify);
            commands.Add(other);
            ToolStripButton button = new ToolStripButton();
            ClickableLabel label = new ClickableLabel();
            // Connect returns true once the item is bound. From then on the command's Enabled
            // state is copied onto the button or label, and their clicks reach the collection's
            // Active event.
            Assert.True(ToolStripItemCommander.Connect(button, dataView));
            Assert.True(ControlCommander.Connect(label, verify));

            // InitCommandState enables each command only if the role can use its command name.
            // "Other" has no module at all, so it stays disabled too; InitCommandVisibleState
            // applies the same test to Visible.
            commands.InitCommandState(role);
            Assert.True(dataView.Enabled && button.Enabled);
            Assert.False(verify.Enabled || label.Enabled);
            Assert.False(other.Enabled);
            commands.InitCommandVisibleState(role);
            Assert.True(dataView.Visible);
            Assert.False(verify.Visible || other.Visible);

            object clicked = null;
            // The Active handler receives the originally clicked item as its second argument,
            // which is why the test sees the button and then the label itself rather than the
            // command.
            commands.Active += (sender, orgSender) => clicked = orgSender;
            button.PerformClick();
            Assert.Same(button, clicked);
            label.Click();
            Assert.Same(label, clicked);
            // The collection's indexer looks a command up by its display text, the first
            // constructor argument.
            Assert.Same(verify, commands["检定"]);
        }
    }
}
