// The phone's part: the stand-in device makes MicroGrid.App, raises Launching, navigates to
// /MainPage.xaml and reads its commands from standard input.
PhoneStandIn.Device.Run(typeof(MicroGrid.App), System.Console.In, System.Console.Out);
