-- Schema of ElectronClock.accdb: clock records and their state flags, joined on ClockId = Id.
CREATE TABLE TElectronClockInfo (
    Id TEXT PRIMARY KEY,
    Place TEXT,
    IpAddress TEXT,
    ShowType INTEGER DEFAULT 0,
    CustomInfo TEXT,
    ShowMode INTEGER DEFAULT 0,
    RunSpeed INTEGER DEFAULT 0,
    StopTime INTEGER DEFAULT 0
);
CREATE TABLE TElectronClockState (
    Id TEXT PRIMARY KEY,
    ClockId TEXT,
    EquState INTEGER DEFAULT 0,
    IsUpdate INTEGER DEFAULT 0,
    IsSuccess INTEGER DEFAULT 0,
    UpTime TEXT
);
