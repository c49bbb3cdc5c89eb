/*
 * Command-line walk through the MeterERP flow. It stores the connection settings and reinitialises
 * SQLDB, then logs a person in, creating that person and a role over every module on first run.
 * Finally it saves one trace under a new module code and prints the traces read back for it. The
 * exit code is 0 on success and 1 when any step fails.
 */
using System;
using MeterERP.Authorization;
using MeterERP.Core;
using MeterERP.Core.DB;

namespace MeterERPExample
{
    /// <summary>
    /// MeterERP 示例：连接数据库，登录一个人员，为一个模块编号记录流程并读回。
    /// 参数：[数据库服务器，默认 127.0.0.1] [数据库名，默认 MeterERP]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            DBConnectinInfo info = new DBConnectinInfo();
            info.Server = args.Length > 0 ? args[0] : "127.0.0.1";
            info.Database = args.Length > 1 ? args[1] : "MeterERP";
            info.User = "meter";
            info.Password = "meter";
            // The settings are stored first and SQLDB is reset only afterwards, so these two calls
            // keep this order.
            DBConnectinInfo.Serialization(info);
            SQLDB.ReInit();

            PersonInfo person = PersonInfo.GetPersonInfo("张工", "1234");
            if (person == null)
            {
                person = PersonInfo.NewPersonInfo();
                person.Name = "张工";
                person.Password = "1234";
                person.Sex = Sex.Man;
                person.PostDescription = "装配";
                if (!person.Save()) return Fail("保存人员失败");
                // On first run the new person gets a role holding every module that ModuleInfo.Get
                // returns, each one enabled; a null result gives a role with no modules.
                Role newRole = Role.New(person);
                ModuleInfo[] modules = ModuleInfo.Get();
                foreach (ModuleInfo module in modules ?? new ModuleInfo[0])
                {
                    module.Enabled = true;
                    newRole.Add(module);
                }
                if (!newRole.Save()) return Fail("保存角色失败");
                Console.WriteLine("新建人员 {0} ({1})", person.Name, person.PersonGuid);
            }

            // The login is repeated by name and password even right after the person was created,
            // so the account is read back from the database.
            PersonInfo login = PersonInfo.GetPersonInfo("张工", "1234");
            if (login == null) return Fail("登录失败");
            Role.CurrentRole = Role.GetRole(login);
            Console.WriteLine("登录: {0}，可用模块: {1}", login.Name,
                Role.CurrentRole == null ? 0 : Role.CurrentRole.GetModuleArray().Length);

            // The code is "M" followed by the current time to the second, so each run normally
            // writes its trace under a fresh code.
            string code = "M" + DateTime.Now.ToString("yyyyMMddHHmmss");
            if (!Trace.Save(code, Role.CurrentRole.PersonInfo, NoteType.BeAssembly, "组装完毕")) return Fail("保存流程失败");
            foreach (Trace trace in Trace.Get(code))
                Console.WriteLine("流程 #{0}: {1} {2:yyyy-MM-dd HH:mm} {3} {4} {5}", trace.Id, trace.Code, trace.TraceDateTime, trace.NoteType, trace.Worker, trace.TraceNote);
            return 0;
        }

        static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }
    }
}
